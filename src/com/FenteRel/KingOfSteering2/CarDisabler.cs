/*
 * Stops disablerParticles whenever UIManager reports a car change. Subscribing in Awake and
 * unsubscribing in OnDestroy keeps the handler active while the object is disabled, and the static
 * event no longer reaches the object once it is destroyed.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class CarDisabler : MonoBehaviour
    {
        public ParticleSystem disablerParticles;

        private void Awake()
        {
            UIManager.onCarChanged += UIManager_onCarChanged;
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void OnDestroy()
        {
            UIManager.onCarChanged -= UIManager_onCarChanged;
        }

        void UIManager_onCarChanged()
        {
            disablerParticles.Stop();
        }
    }
}
