/*
 * Holds drift smoke settings for a wheel. Start caches smokeParticles' emission module, and
 * SetEmmision switches emission on for positive values and off otherwise.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.Rendering;

namespace com.FenteRel.KingOfSteering2
{
    public class DriftParticleSystemHelper : MonoBehaviour
    {

        public ParticleSystem smokeParticles;
        internal int spawner;
        private ParticleSystem.EmissionModule emmisionModule;
        public Rigidbody carRigidbody;
        public bool isFrontAxel;

        // Start is called before the first frame update
        void Start()
        {
            // Start must run before SetEmmision, which uses this cached module.
            emmisionModule = smokeParticles.emission;
        }

        // Update is called once per frame
        void Update()
        {
            SetParticles();
        }

        public void SetVelocity(Vector3 velocity)
        {
        }

        public void SetLife(Vector2 life)
        {
        }

        public void SetEmmision(int emmision)
        {
            // Only the sign matters: 0 or less turns emission off, and any positive count turns it
            // on.
            emmisionModule.enabled = emmision > 0;
        }

        public void SetWheelIndex(int id)
        {
        }

        void SetParticles()
        {
        }

    }
}
