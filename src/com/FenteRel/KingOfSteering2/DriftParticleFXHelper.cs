using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.Rendering;

namespace com.FenteRel.KingOfSteering2
{
    public class DriftParticleFXHelper : MonoBehaviour
    {

        internal int spawner;
        public Rigidbody carRigidbody;
        public bool isFrontAxel;
        public Vector2 particleLastLife;
        public int particleLastEmision;
        public Vector2 lastParticleLife;
        public int lastParticleEmission;
        public bool isNetworkParticle;

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (isNetworkParticle)
            {
                // Network values are eased in at 4 × deltaTime. The emission is rounded away from its
                // current value, so small steps still reach the target.
                float nextParticleEmission = Mathf.Lerp(lastParticleEmission,particleLastEmision,Time.deltaTime * 4);
                lastParticleEmission = nextParticleEmission > lastParticleEmission ? Mathf.CeilToInt(nextParticleEmission) : Mathf.FloorToInt(nextParticleEmission);
                lastParticleLife = Vector3.Lerp(lastParticleLife, particleLastLife, Time.deltaTime * 4);
                // The eased emission value is multiplied by 15 before it is applied.
                SetEmisionAndLife(lastParticleLife, lastParticleEmission * 15);
            }
            else {
                SetParticles();
            }
        }

        public void SetEmisionAndLife(Vector2 life, int emision)
        {
            SetLife(life);
            SetEmmision(emision);
        }

        public void SetVelocity(Vector3 velocity)
        {
        }

        public void SetLife(Vector2 life)
        {
            
        }

        public void SetEmmision(int emmision)
        {
        }

        public void SetWheelIndex(int id)
        {
        }

        void SetParticles()
        {
        }

    }
}
