// Stand-in for Unity's ParticleSystem: playing state for it and its children, and module values as the game writes them; no particles are simulated.
namespace UnityEngine
{
    /// <summary>
    /// Play and Stop only set the flag behind isPlaying, on this system and by default on every
    /// child system, inactive ones included. Nothing is emitted or cleared, and module values are
    /// only stored.
    /// </summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        bool playing, emissionEnabled = true;
        MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f, startSize = 1f, startSpeed = 5f;
        MinMaxGradient startColor = Color.white;
        float shapeRadius = 1f, arcSpeedMultiplier = 1f, rotationZMultiplier;

        public bool isPlaying => playing;
        public float playbackSpeed { get; set; } = 1f;
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = false; }
        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };
        public RotationOverLifetimeModule rotationOverLifetime => new RotationOverLifetimeModule { ps = this };

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public float constant { get => constantMax; set => constantMax = value; }
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value; }
            public MinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => ps.rateOverTime; set => ps.rateOverTime = value; }
            public float rateOverTimeMultiplier { get => ps.rateOverTime.constant; set => ps.rateOverTime = value; }
            public MinMaxCurve rateOverDistance { get => ps.rateOverDistance; set => ps.rateOverDistance = value; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; }
            public float arcSpeedMultiplier { get => ps.arcSpeedMultiplier; set => ps.arcSpeedMultiplier = value; }
        }

        public struct RotationOverLifetimeModule
        {
            internal ParticleSystem ps;
            public float zMultiplier { get => ps.rotationZMultiplier; set => ps.rotationZMultiplier = value; }
        }
    }
}
