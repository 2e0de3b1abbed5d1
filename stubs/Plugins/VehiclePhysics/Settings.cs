// Stand-in for Vehicle Physics Pro's settings blocks (engine, gearbox, clutch, differential, driveline, steering, brakes, aids, tire friction): state the game reads and writes and the vehicle drives by.
using System;
using UnityEngine;

namespace VehiclePhysics
{
    public class Engine
    {
        public enum ClutchType { TorqueConverter, FrictionDisc }

        [Serializable]
        public class Settings
        {
            public float idleRpm = 800;
            public float peakRpm = 5000;
            public float peakRpmTorque = 300;
            public float rpmLimiterMax = 6500;
        }

        [Serializable]
        public class ClutchSettings
        {
            public ClutchType type = ClutchType.TorqueConverter;
            public float lockRpm = 1500;
            public float lockRatioBias = 0.5f;
        }

        public struct EngineSpecs
        {
            public float maxPowerInHp;
        }

        public Settings settings = new Settings();

        // Power at the torque peak: torque (Nm) times angular speed (rad/s), in horsepower.
        public void GetEngineSpecifications(ref EngineSpecs specs) =>
            specs.maxPowerInHp = settings.peakRpmTorque * settings.peakRpm * 2 * Mathf.PI / 60 / 745.7f;
    }

    public class Gearbox
    {
        [Serializable]
        public class Settings
        {
            public float[] forwardGearRatios = { 3.2f, 2.1f, 1.5f, 1.1f, 0.9f };
            public bool autoShift = true;
        }
    }

    public class Differential
    {
        public enum Type { Open, Locked, Viscous, ClutchPack, TorqueBias }

        [Serializable]
        public class Settings
        {
            public Type type = Type.Open;
            public float gearRatio = 3.6f;
            public float powerStiffness, coastStiffness, powerAngle, coastAngle, powerRatio, coastRatio, preload, torquePreload;
        }
    }

    public class Driveline
    {
        public enum DrivenAxles { SingleAxle, TwoAxles }
        public enum TwoAxlesConfig { CenterDifferential, TorqueSplitter, HDrive }

        [Serializable]
        public class Settings
        {
            public DrivenAxles drivenAxles = DrivenAxles.SingleAxle;
            public TwoAxlesConfig twoDrivenAxlesConfig = TwoAxlesConfig.CenterDifferential;
            public int firstDrivenAxle = 1;
        }
    }

    public class TorqueSplitter
    {
        [Serializable]
        public class Settings { public float stiffness, preload; }
    }

    public class Steering
    {
        [Serializable]
        public class Settings
        {
            public float maxSteerAngle = 35;
            public float toeAngle;
            public Transform ackermanReference;
        }
    }

    public class Brakes
    {
        [Serializable]
        public class Settings
        {
            public float handbrakeAxle = 1;
        }
    }

    public class TractionControl
    {
        public enum Mode { Off, CustomSlip }

        [Serializable]
        public class Settings
        {
            public bool enabled;
            public Mode mode;
            public float ratio = 1;
        }
    }

    public class AntiLock
    {
        [Serializable]
        public class Settings { public bool enabled; }
    }

    [Serializable]
    public class TireFriction
    {
        public enum Model { Linear, Pacejka }

        [Serializable]
        public class Settings
        {
            public float A, B = 10, C = 1.9f, D = 1, E = 0.97f;
            public Vector2 adherent, peak, limit;
            public float a, b, c, d;
        }

        public Model model = Model.Pacejka;
        public Settings settings = new Settings();
        /// <summary>
        /// Grip stands in for the whole friction curve: SetupFrictionCurves sets it from D alone,
        /// whatever the model. Vehicle Physics Pro shapes its curves from the chosen model and all
        /// its coefficients.
        /// </summary>
        internal float grip = 1;

        // The peak friction of the curve (D) sets how hard the tire holds sideways.
        public void SetupFrictionCurves() => grip = Mathf.Max(settings.D, 0);
    }
}
