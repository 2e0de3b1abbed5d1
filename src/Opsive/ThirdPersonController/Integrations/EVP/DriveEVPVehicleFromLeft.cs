using UnityEngine;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
    /// <summary>
    /// The character drives the attached vehicle from the driver seat. The vehicle takes the input while the ability runs.
    /// </summary>
    public class DriveEVPVehicleFromLeft : Ability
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
        /// The ability has started: the vehicle gets the input.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            EventHandler.ExecuteEvent(m_GameObject, "OnDrivingStarted");
            EventHandler.ExecuteEvent<bool>(m_GameObject, "EnableCarInput", true);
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
            return "Driving.Driving";
        }

        /// <summary>
        /// Check to see if the player wants to exit the vehicle.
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
        /// The ability has stopped running: the character gets out of the vehicle.
        /// </summary>
        protected override void AbilityStopped()
        {
            base.AbilityStopped();

            EventHandler.ExecuteEvent(m_GameObject, "OnDrivingStopped");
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
