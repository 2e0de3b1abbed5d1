/*
 * Runs an ability that picks up a shop item and drinks it. Two character events drive it:
 * "ShopItemPick" supplies the item and a target transform, and "OnDrinkingEnd" destroys the item
 * and stops the ability. Once started, WaitForItem polls each frame until an item arrives.
 * StartInteraction then locks control and slides the character onto the target, and PickItem
 * blends the IK weights from an animator curve before switching the destination state to "Drink".
 * Transform and controller changes apply only when AllowChanges holds, and stopping blocks a
 * restart for 0.1 seconds.
 */
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Integration.FinalIK;
using System.Collections;
using com.FenteRel.KingOfSteering2;
using Photon.Pun;
using UnityEngine;
namespace Opsive.ThirdPersonController.Integrations.EVP
{
    public partial class ShopItemPickUp : Ability
    {
        #region Variables

        private Rigidbody m_Rigidbody;
        private IkPoser ikController;
        private bool m_CanStartAbility = true;
        private Transform target;
        private GameObject pickupObject;
        private string stateName = string.Empty;

        #endregion

        #region Override Methods

        protected override void Awake()
        {
            base.Awake();

            m_Rigidbody = GetComponent<Rigidbody>();
            ikController = GetComponent<IkPoser>();
        }

        private void OnEnable()
        {
            EventHandler.RegisterEvent<GameObject, Transform>(m_GameObject, "ShopItemPick", PickupShopItem);
            EventHandler.RegisterEvent(m_GameObject, "OnDrinkingEnd", OnDrinkingEnd);
        }
        private void OnDisable()
        {
            EventHandler.UnregisterEvent<GameObject, Transform>(m_GameObject, "ShopItemPick", PickupShopItem);
            EventHandler.UnregisterEvent(m_GameObject, "OnDrinkingEnd", OnDrinkingEnd);
        }
        

        /// <summary>
        /// Returns true if the ability can be started.
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility()
        {
            if (!m_CanStartAbility) { return false; }
            return true;
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            // Cleared on start and restored only by the scheduled AllowAbilityStart, so the
            // ability cannot restart while it runs.
            m_CanStartAbility = false;
            StartCoroutine("WaitForItem");
        }

        public override string GetDestinationState(int layer)
        {
            // Returns empty only when the layer is not the upper layer and no state name is set;
            // otherwise yields "Interaction." plus stateName, e.g. "Interaction.ItemPickUp" while
            // PickItem runs.
            if (layer != m_AnimatorMonitor.UpperLayerIndex && stateName.Equals(string.Empty))
            {
                return string.Empty;
            }
            return "Interaction." + stateName;
        }

        public override bool Move()
        {
            return true;
        }

        /// <summary>
        /// The ability has stopped running.
        /// </summary>
        protected override void AbilityStopped()
        {
            base.AbilityStopped();
            StopCoroutine("WaitForItem");
            StopCoroutine("StartInteraction");
            // DisablePreControl makes its changes under the same check, so only that client undoes
            // root motion, the handler and kinematic physics.
            if (AllowChanges())
            {
                m_Controller.ForceRootMotion = false;
                GetComponent<ControllerHandler>().enabled = true;
                m_Rigidbody.isKinematic = false;
            }
            m_CanStartAbility = false;
            pickupObject = null;
            stateName = string.Empty;
            // The flag stays false until this call runs 0.1 seconds later, so the ability cannot
            // retrigger immediately after stopping.
            Scheduler.Schedule(0.1f, AllowAbilityStart);
        }
        #endregion

        #region Methods
        private void PickupShopItem(GameObject obj, Transform target)
        {
            pickupObject = obj;
            this.target = target;
        }
        private void OnDrinkingEnd()
        {
            Destroy(pickupObject);
            pickupObject = null;
            StopAbility();
        }

        /// <summary>
        /// Allows the ability to start.
        /// </summary>
        private void AllowAbilityStart()
        {
            m_CanStartAbility = true;
        }
        bool AllowChanges()
        {
            // True in a local game, or in multiplayer when this client owns the PhotonView; any
            // other game type returns false.
            return (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer && GetComponent<PhotonView>().IsMine) || DataManager.Instance.gameType == DataManager.GameTye.Local;
        }
        void DisablePreControl()
        {
            if (AllowChanges())
            {
                EventHandler.ExecuteEvent<bool>(m_GameObject, "OnAllowGameplayInput", true);
                m_Controller.ForceRootMotion = true;
                m_Controller.StopMovement();

                GetComponent<ControllerHandler>().enabled = false;
                m_Rigidbody.isKinematic = true; 
            }
        }
        IEnumerator WaitForItem()
        {
            // Waits one frame per pass, so the ability keeps running with no movement until
            // PickupShopItem stores an item.
            while (pickupObject == null)
                yield return 0;
            
            StartCoroutine("StartInteraction");
        }
        IEnumerator StartInteraction()
        {
            DisablePreControl();
            float pickupThreshold = 0;
            // The threshold reaches 1 after about 0.3 seconds; at 60 fps each frame adds about
            // 0.056, so the move takes roughly 18 frames.
            float pickupSpeed = 3.3333333f;
            Vector3 startPos = m_Transform.position;
            Vector3 target = this.target.position;
            // Y is kept at the character's starting height, so only the horizontal position is lerped.
            target.y = startPos.y;
            Quaternion rot = m_Transform.rotation;
            var allowChange = AllowChanges();
            while(pickupThreshold < 1)
            {
                pickupThreshold = pickupThreshold + (pickupSpeed * Time.deltaTime);
                if (allowChange)
                {
                    // Lerp clamps its fraction to 1, so an overshooting last step still lands
                    // exactly on the target.
                    m_Transform.position = Vector3.Lerp(startPos, target, pickupThreshold);
                    m_Transform.rotation = Quaternion.Lerp(rot, this.target.rotation, pickupThreshold);
                }
                yield return 0;
            }
            StartCoroutine(PickItem());
        }
        IEnumerator PickItem()
        {
            float eT = 0;
            stateName = "ItemPickUp";
            while(eT < 1)
            {
                // The loop ends when the animator curve reaches 1, so the IK weights follow it,
                // and the right hand tracks the item each frame.
                eT = m_Animator.GetFloat("ItemPickCurve");
                ikController.m_RightHandEffector.position = pickupObject.transform.position;
                ikController.m_RightHandEffector.positionWeight = eT;
                ikController.m_LeftHandEffector.positionWeight = eT;
                ikController.m_LeftFootEffector.positionWeight = eT;
                ikController.m_RightFootEffector.positionWeight = eT;
                ikController.controller.solver.Update();
                yield return 0;
            }
            stateName = "Drink";
        }
        #endregion
    }
}
