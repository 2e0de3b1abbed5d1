using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.Rendering;

namespace com.FenteRel.KingOfSteering2
{
    public class DriftParticleFXController : MonoBehaviour
    {

        public ParticleSystem smokeParticles;
        internal int spawner;
        private ParticleSystem.EmissionModule emmision;
        private ParticleSystem.MinMaxCurve lifeTimeModule;
        public Rigidbody carRigidbody;
        public bool isFrontAxel;

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            SetParticles();
        }

        public void SetVelocity(Vector3 velocity)
        {
        }

        /// <summary>
        /// lifeTimeModule is a struct copy. Setting it here does not change any particle system on
        /// its own.
        /// </summary>
        public void SetLife(Vector2 life)
        {
            lifeTimeModule.constantMin = life.x;
            lifeTimeModule.constantMax = life.y;
        }

        public void SetEmmision(float emmision) {
            // emmision is only a handle if it was taken from a particle system. Here it is taken
            // from smokeParticles.
            this.emmision = smokeParticles.emission;
            this.emmision.rateOverDistance = emmision;
        }

        public void SetWheelIndex(int id) {
        }

        void SetParticles()
        {
        }

    }
}
