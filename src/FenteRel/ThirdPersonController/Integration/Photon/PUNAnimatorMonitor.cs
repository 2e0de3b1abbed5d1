/*
 * Extends the animator monitor so local crossfades are handed to NetworkCharacter for sending,
 * while crossfades received from the network are applied through CrossFadeNetwork without being
 * sent again. Both paths run the crossfade and, on the base layer, set the animator speed to the
 * given multiplier. The enable flag turns off only the local path.
 */
using Opsive.ThirdPersonController;
using UnityEngine;

namespace FenteRel.ThirdPersonController.Integration.Photon
{
    public class PUNAnimatorMonitor : AnimatorMonitor
    {

        private RigidbodyCharacterController m_controller;

        internal int stateHash;
        internal float normalizedDuration;
        internal int layer;
        internal float normalizedTime;
        internal float speedMultiplier;
        private NetworkCharacter m_networkCharacter;

        /// <summary>
        /// When false, CrossFade ignores requests entirely, neither sending them nor animating.
        /// </summary>
        public bool enable = true;

        public void Start()
        {
            // Base setup runs before the sibling components are cached.
            base.Start();
            this.m_controller = GetComponent<RigidbodyCharacterController>();
            this.m_networkCharacter = GetComponent<NetworkCharacter>();
        }



        // A layer has been crossfaded
        public override void CrossFade(int stateHash, float normalizedDuration, int layer, float normalizedTime, float speedMultiplier)
        {

            if (enable)
            {
                if (m_networkCharacter != null)
                {
                    m_networkCharacter.SendAnimatorRPC(stateHash, normalizedDuration, layer, normalizedTime, speedMultiplier);
                }

                // Perform the crossfade.
                m_Animator.CrossFade(stateHash, normalizedDuration, layer, normalizedTime);
                // The animation speed may need to change.
                if (layer == BaseLayerIndex)
                {
                    m_Animator.speed = speedMultiplier;
                }
            }

        }

        /// <summary>
        /// Kept apart from CrossFade so that a received crossfade is not passed back to
        /// NetworkCharacter and sent out again.
        /// </summary>
        public void CrossFadeNetwork(int stateHash, float normalizedDuration, int layer, float normalizedTime, float speedMultiplier)
        {
            // Perform the crossfade.
            m_Animator.CrossFade(stateHash, normalizedDuration, layer, normalizedTime);

            // The animation speed may need to change.
            if (layer == BaseLayerIndex)
            {
                m_Animator.speed = speedMultiplier;
            }
        }



    }
}
