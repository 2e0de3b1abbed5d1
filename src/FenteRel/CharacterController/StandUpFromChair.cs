/*
 * Character ability that takes a seated character back to the pose it had before sitting,
 * following the same SitCurve animator value as SitOnChair but in reverse, from 1 down to near 0.
 * Starting it raises OnAbilityStart, which makes SitOnChair stop itself. The owning copy moves the
 * transform back, then restores the control settings SitOnChair turned off and stops; other copies
 * only wait for the curve to fall and then stop.
 */
using com.FenteRel.KingOfSteering2;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using System.Collections;
using UnityEngine;

namespace FenteRel.CharacterController {
    public class StandUpFromChair : Ability
{
    private Rigidbody m_Rigidbody;
    private Opsive.ThirdPersonController.CameraMonitor m_CameraMonitor;
    private PlayerControlNetwork m_PlayerControlNetwork;
    /// <summary>
    /// Filled in Awake the same way as in SitOnChair; supplies positionBeforeChairSit and
    /// rotationBeforeChairSit as the return pose.
    /// </summary>
    private SharedProperty<ChairConfig> m_TargetChair;
    private CapsuleCollider m_CharacterCollider;
    protected override void Awake()
    {
        base.Awake();
        m_PlayerControlNetwork = GetComponent<PlayerControlNetwork>();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_CharacterCollider = GetComponent<CapsuleCollider>();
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
    }

    public override bool CanStartAbility()
    {

        return true;
    }
    /// <summary>
    /// Returns true only for a SitOnChair whose isPlayerSitOnChair is set, that is after its sit
    /// movement has completed; any other ability gives false.
    /// </summary>
    public override bool CanStartAbility(Ability ability)
    {
        if (ability is SitOnChair)
        {
            SitOnChair sitOnChairAbility = (SitOnChair)ability;
            if (sitOnChairAbility.isPlayerSitOnChair)
            {
                return true;
            }
        }
       
        return false;
    }


    protected override void AbilityStarted()
    {
        base.AbilityStarted();

        // Owned copy: move back to the stored pre-sit pose, then restore control.
        if (m_PlayerControlNetwork.photonView.IsMine)
        {
            StartCoroutine(MoveToTarget(m_TargetChair.Get().positionBeforeChairSit, m_TargetChair.Get().rotationBeforeChairSit));
        }
        else
        {
            // Copies not owned here do not move the transform; they still stop the ability once
            // the animation ends.
            StartCoroutine(WaitForAnimationComplete());
        }
        Debug.Log("Stand Up Ability Started");
    }

    bool AllowChanges()
    {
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
                EventHandler.ExecuteEvent(m_GameObject, "OnAllowGameplayInput", false);
                m_Controller.ForceRootMotion = true;
                m_Controller.CapsuleCollider.enabled = false;
                m_Controller.StopMovement();
                var controllerHandler = GetComponent<ControllerHandler>();
                controllerHandler.enabled = false;
                m_Rigidbody.isKinematic = true;
            }
        }

        private IEnumerator WaitForAnimationComplete()
    {
        float i = 1;
        // Polls SitCurve each frame and exits once it is 0.01 or below, not waiting for an exact
        // 0.
        while (i > 0.01f)
        {
            i = m_Animator.GetFloat("SitCurve");
            yield return 0;
        }
            m_AnimatorMonitor.DetermineStates();
            StopAbility();
    }


    private IEnumerator MoveToTarget(Vector3 targetPos, Quaternion targetRotation)
    {
        var fromPos = transform.position;
        var fromRo = transform.rotation;
        float i = 1;
        while (i > 0.01f)
        {

            i = m_Animator.GetFloat("SitCurve");
            // Arguments are reversed relative to SitOnChair: at i = 1 the character stays at its
            // start pose, and as i falls it approaches the target, so i = 0.25 puts it three
            // quarters of the way there.
            transform.position = Vector3.Lerp(targetPos, fromPos, i);
            transform.rotation = Quaternion.Lerp(targetRotation, fromRo, i);
            yield return 0;
        }

        OnMoveToTargetComplete();
    }

    private void OnMoveToTargetComplete()
    {
        Debug.Log("Player sit on chair done");
            m_AnimatorMonitor.DetermineStates();
            ActiveControll();
        
    }

        /// <summary>
        /// Undoes each setting DisablePreControl changed: gameplay input allowed again, root motion
        /// no longer forced, controller collider and ControllerHandler enabled, rigidbody back
        /// under physics, then ends the ability.
        /// </summary>
        void ActiveControll()
        {
            EventHandler.ExecuteEvent(m_GameObject, "OnAllowGameplayInput", true);
            m_Controller.ForceRootMotion = false;
            m_Controller.CapsuleCollider.enabled =true;
            var controllerHandler = GetComponent<ControllerHandler>();
            controllerHandler.enabled =true;
            m_Rigidbody.isKinematic = false;
            StopAbility();
            Debug.Log("Stoping Everthings");
        }

    public override string GetDestinationState(int layer)
    {
        if (layer == m_AnimatorMonitor.BaseLayerIndex)
        {
            return "Interactions.StandUpFromChair.StandUpFromChair";
        }
        return string.Empty;
    }


   

    public override bool Move()
    {
        return false;
    }

    public override bool UpdateAnimator()
    {
        // Same pitch value as SitOnChair, wrapped to -180..180 by Mathf.DeltaAngle.
        m_AnimatorMonitor.SetFloatDataValue(Mathf.DeltaAngle(m_Transform.eulerAngles.x, 0));
        return true;
    }

    public override bool CheckGround()
    {
        return false;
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
        }
    }
}
