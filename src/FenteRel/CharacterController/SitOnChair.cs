/*
 * Character ability that moves the character onto a chair in step with the sit animation. On start
 * it stores and raises the capsule collider's center, turns off normal control where AllowChanges
 * allows, and on the owning copy only runs MoveToTarget toward the chair's move target point from
 * the shared m_TargetChair. When that movement finishes it sets isPlayerSitOnChair, which
 * StandUpFromChair requires before it can start. The ability stops itself when it sees
 * StandUpFromChair start, and AbilityStopped puts the collider center back.
 */
using com.FenteRel.KingOfSteering2;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using System.Collections;
using UnityEngine;

namespace FenteRel.CharacterController
{
    public partial class SitOnChair : Ability
    {
        private Rigidbody m_Rigidbody;
        private Opsive.ThirdPersonController.CameraMonitor m_CameraMonitor;
        private PlayerControlNetwork m_PlayerControlNetwork;
        /// <summary>
        /// Filled by SharedManager.InitializeSharedFields in Awake from the MultiplayerGameManager
        /// object; read when the ability starts.
        /// </summary>
        private SharedProperty<ChairConfig> m_TargetChair;
        private Inventory m_inventory;
        private CapsuleCollider m_CharacterCollider;
        private Vector3 m_CharacterColiderCenter;

        /// <summary>
        /// Becomes true only after MoveToTarget completes and is reset at each start, so it marks a
        /// finished sit.
        /// </summary>
        public bool isPlayerSitOnChair = false;
        protected override void Awake()
        {
            base.Awake();
            m_inventory = GetComponent<Inventory>();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_CharacterCollider = GetComponent<CapsuleCollider>();
            m_PlayerControlNetwork = GetComponent<PlayerControlNetwork>();
            SharedManager.InitializeSharedFields(MultiplayerGameManager.Instance.gameObject, this);
        }
        protected override void Start()
        {
            base.Start();
            if (!m_IndependentLook.Invoke())
            {
                Camera mainCamera = Utility.FindCamera(m_GameObject);
                if (mainCamera != null)
                {
                    m_CameraMonitor = mainCamera.GetComponent<Opsive.ThirdPersonController.CameraMonitor>();
                }
            }

            // Lets this ability end itself when another ability on the character raises
            // OnAbilityStart; OnDestroy removes the same handler.
            EventHandler.RegisterEvent<Ability>(gameObject, "OnAbilityStart", OnAbilityChange);
        }

        public void OnDestroy()
        {
            EventHandler.UnregisterEvent<Ability>(gameObject, "OnAbilityStart", OnAbilityChange);
        }

        public void OnAbilityChange(Ability ability)
        {
            if(ability is StandUpFromChair)        //Stop Sit On CHair Ability
            {
                StopAbility();
              
            }
        }
      



        public override bool CanStartAbility()
        {
            return true;
        }
        public override bool CanStartAbility(Ability ability)
        {
            return true;
        }
        public override bool CheckGround()
        {
            return false;
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            isPlayerSitOnChair=false;
            DisablePreControl();
            // Saves the original center before moving it so AbilityStopped can restore it; the
            // raised center applies while seated.
            m_CharacterColiderCenter = m_CharacterCollider.center;
            m_CharacterCollider.center = new Vector3(0, 1.35f, 0);
            
            // Only the copy whose PhotonView is owned here moves the transform; other copies leave
            // it untouched in this method.
            if (m_PlayerControlNetwork.photonView.IsMine)
            {
                StartCoroutine(MoveToTarget(m_TargetChair.Get().chairMoveTragetPoint.position, m_TargetChair.Get().chairMoveTragetPoint.rotation));
            }
            
        }




        bool AllowChanges()
        {
            // True in multiplayer only for the locally owned character, and always in local games;
            // any other game type returns false.
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer && GetComponent<Photon.Pun.PhotonView>().IsMine)
            {
                return true;
            }
            else if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                return true;
            }
            return false;
        }


        private void DisablePreControl()
        {
            if (AllowChanges())
            {
                // Sends false, as the matching method in StandUpFromChair does; its ActiveControll
                // sends true again.
                EventHandler.ExecuteEvent(m_GameObject, "OnAllowGameplayInput", false);
                // Root motion is forced and the rigidbody made kinematic so the animation and
                // MoveToTarget, not physics, place the character; ActiveControll in
                // StandUpFromChair reverses each of these settings.
                m_Controller.ForceRootMotion = true;
                m_Controller.CapsuleCollider.enabled = false;
                m_Controller.StopMovement();
                var controllerHandler = GetComponent<ControllerHandler>();
                controllerHandler.enabled = false;
                m_Rigidbody.isKinematic = true;
            }
        }

        private IEnumerator MoveToTarget(Vector3 targetPos, Quaternion targetRotation)
        {
            var fromPos = transform.position;
            var fromRo = transform.rotation;
            float i = 0;
            while (i < 1)
            {

                // The animator curve value drives the interpolation: at SitCurve 0.5 the character
                // sits halfway between its start pose and the target, and the loop ends once the
                // curve reaches 1.
                i = m_Animator.GetFloat("SitCurve");
                transform.position = Vector3.Lerp(fromPos, targetPos, i);
                transform.rotation = Quaternion.Lerp(fromRo, targetRotation, i);
                yield return 0;
            }

            OnMoveToTargetComplete();
        }

        private void OnMoveToTargetComplete()
        {
            Debug.Log("Player sit on chair done");
            isPlayerSitOnChair = true;
            // Asks the animator monitor to determine its states again once the sit has finished.
            m_AnimatorMonitor.DetermineStates();
        }



        #region
        public override string GetDestinationState(int layer)
        {
             // Only the base layer is given the sit state.
             if (layer == m_AnimatorMonitor.BaseLayerIndex)
            {
                return "Interactions.SitOnChair.Sit_On_Chair";            
            }
          
            return string.Empty;
        }
#endregion



        public override bool Move()
        {
            return false;
        }

        public override bool UpdateAnimator()
        {
            // Mathf.DeltaAngle wraps the pitch into -180..180; for example an x angle of 350
            // degrees yields 10.
            m_AnimatorMonitor.SetFloatDataValue(Mathf.DeltaAngle(m_Transform.eulerAngles.x, 0));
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
        public override bool CanUseIK(int layer)
        {
            return false;
        }
        public override bool CanStopAbility()
        {
            return true;
        }
        protected override void AbilityStopped()
        {
            base.AbilityStopped();
            m_CharacterCollider.center = m_CharacterColiderCenter;
            
        }
    }
}
