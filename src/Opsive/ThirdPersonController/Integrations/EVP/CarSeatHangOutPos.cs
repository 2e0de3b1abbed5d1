using UnityEngine;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
    /// <summary>
    /// The character sits in the passenger seat of a car driven by another player.
    /// </summary>
    public class CarSeatHangOutPos : Ability
    {
        // Internal references
        private PlayerInput m_PlayerInput;

        /// <summary>
        /// Cache the component references.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_PlayerInput = GetComponent<PlayerInput>();
        }

        /// <summary>
        /// The ability has started: the character is a passenger.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            EventHandler.ExecuteEvent(m_GameObject, "OnHangOutOnSeatStarted");
        }

        /// <summary>
        /// Returns the destination state that should be entered based on the specified layer.
        /// </summary>
        /// <param name="layer"></param>
        public override string GetDestinationState(int layer)
        {
            if (layer != m_AnimatorMonitor.BaseLayerIndex)
            {
                return string.Empty;
            }
            return "Driving.HangOutSeat";
        }

        /// <summary>
        /// Check to see if the player wants to leave the seat.
        /// </summary>
        /// <returns>Always returns true to ignore character movement.</returns>
        public override bool Move()
        {
            if (m_PlayerInput != null && m_PlayerInput.GetButtonDown(InputName))
            {
                StopAbility();
            }
            return true;
        }

        /// <summary>
        /// The ability has stopped running: the character gets out through the right side.
        /// </summary>
        protected override void AbilityStopped()
        {
            base.AbilityStopped();

            EventHandler.ExecuteEvent(m_GameObject, "OnOutOfHangOutMode");
        }

        public override bool CanHaveItemEquipped()
        {
            return false;
        }

        public override bool CanInteractItem()
        {
            return false;
        }
    }
}
