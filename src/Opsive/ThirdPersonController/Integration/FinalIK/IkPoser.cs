/*
 * Drives Unity's built-in humanoid IK for the hands and feet from a PoserConfig of target
 * transforms. SetConfig picks the targets, and EnableRig and DisableRig toggle the rig. Each
 * OnAnimatorIK pass then either sets full weights and copies the target positions (and the hand
 * rotations) onto the animator, or zeroes the weights. Start also reads the four limb effectors of
 * the Final IK full-body solver into public fields.
 */
using UnityEngine;

namespace Opsive.ThirdPersonController.Integration.FinalIK
{
    public class IkPoser : MonoBehaviour
    {

        public RootMotion.FinalIK.FullBodyBipedIK controller;
        private PoserConfig currentConfig;
        private bool isEnabled;
        /// <summary>
        /// OnAnimatorIK is called by Unity only when IK Pass is enabled on an animator layer.
        /// </summary>
        private Animator m_Animator;

        [HideInInspector]
        public RootMotion.FinalIK.IKEffector m_LeftHandEffector;
        [HideInInspector]
        public RootMotion.FinalIK.IKEffector m_RightHandEffector;
        [HideInInspector]
        public RootMotion.FinalIK.IKEffector m_LeftFootEffector;
        [HideInInspector]
        public RootMotion.FinalIK.IKEffector m_RightFootEffector;
        private bool m_FixedFrame;

        private void Awake()
        {
            m_Animator = GetComponent<Animator>();
        }

        private void Start()
        {
            // Replaces any inspector-assigned controller with the FullBodyBipedIK on this object,
            // which must exist for the effector reads below.
            controller = this.GetComponent<RootMotion.FinalIK.FullBodyBipedIK>();

            m_LeftHandEffector = controller.solver.leftHandEffector;
            m_RightHandEffector = controller.solver.rightHandEffector;
            m_LeftFootEffector = controller.solver.leftFootEffector;
            m_RightFootEffector = controller.solver.rightFootEffector;

        }

        void FixedUpdate()
        {

            m_FixedFrame = true;

        }


        private void Update()
        {


        }


        void AdjustWeight(int weight)
        {
            // Weight is used as 0 or 1. The feet get only a position weight, so their rotation
            // weight is left unchanged.
            m_Animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, weight);
            m_Animator.SetIKPositionWeight(AvatarIKGoal.RightHand, weight);
            m_Animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, weight);
            m_Animator.SetIKRotationWeight(AvatarIKGoal.RightHand, weight);

            m_Animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, weight);
            m_Animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, weight);
        }


        public void SetConfig(PoserConfig config)
        {
            this.currentConfig = config;
        }

        public void EnableRig()
        {
            this.isEnabled = true;
            // Applies the weights at once; OnAnimatorIK sets them again on each pass.
            AdjustWeight(1);
        }


        public void DisableRig()
        {
            this.isEnabled = false;
            AdjustWeight(0);
        }


        private void OnAnimatorIK(int layerIndex)
        {
            // Needs both the enabled flag and a config; the four limb targets are read without
            // null checks, so each must be assigned.
            if (isEnabled && currentConfig != null)
            {
                AdjustWeight(1);

                m_Animator.SetIKPosition(AvatarIKGoal.LeftHand, currentConfig.leftHandTarget.position);
                m_Animator.SetIKPosition(AvatarIKGoal.RightHand, currentConfig.rightHandTarget.position);

                m_Animator.SetIKRotation(AvatarIKGoal.LeftHand, currentConfig.leftHandTarget.rotation);
                m_Animator.SetIKRotation(AvatarIKGoal.RightHand, currentConfig.rightHandTarget.rotation);


                m_Animator.SetIKPosition(AvatarIKGoal.LeftFoot, currentConfig.leftLegTarget.position);
                m_Animator.SetIKPosition(AvatarIKGoal.RightFoot, currentConfig.rightLegTarget.position);
            }
            else
            {
                AdjustWeight(0);
            }

        }
    }


    public class PoserConfig
    {

        /// <summary>
        /// Transforms whose world position, and for the hands also rotation, IkPoser copies onto
        /// the IK goals; the leg targets drive the foot goals.
        /// </summary>
        public Transform leftHandTarget;
        public Transform rightHandTarget;
        public Transform leftLegTarget;
        public Transform rightLegTarget;
        public Transform rootTransform;



    }
}
