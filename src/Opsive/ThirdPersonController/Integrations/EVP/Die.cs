using UnityEngine;
using Opsive.ThirdPersonController.Abilities;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
    /// <summary>
    /// The character lies dead from the death event until the ability is stopped on respawn.
    /// </summary>
    public class Die : Ability
    {
        private void OnEnable()
        {
            EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeathDetails", OnDeath);
        }

        private void OnDisable()
        {
            EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeathDetails", OnDeath);
        }

        /// <summary>
        /// The character died: start the ability.
        /// </summary>
        private void OnDeath(Vector3 force, Vector3 position, GameObject attacker)
        {
            StartAbility();
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            m_Controller.StopMovement();
        }

        public override string GetDestinationState(int layer)
        {
            if (layer != m_AnimatorMonitor.BaseLayerIndex)
            {
                return string.Empty;
            }
            return "Death.Die";
        }

        /// <summary>
        /// A dead character doesn't move.
        /// </summary>
        public override bool Move()
        {
            return true;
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
