/*
 * Keeps a Photon-networked character in step with its owner on other clients. On copies owned by
 * other players, DisableCharacter runs after a delay and turns off local input, collision, physics
 * and IK target updates. After that, each frame feeds the animator monitor the stored movement
 * inputs and eases the IK look target toward the stored look position. SyncAnimatorMonitor applies
 * an animator crossfade received as a pipe-separated string.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Integration.FinalIK;
using Photon.Pun;
using UnityEngine;

namespace FenteRel.ThirdPersonController.Integration.Photon
{
    public partial class NetworkCharacter : MonoBehaviourPunCallbacks
    {

        private PhotonView m_view;

        public PhotonView PhotonView
        {
            get { return m_view; }
        }

        protected RigidbodyCharacterController m_Controller;

        private Rigidbody m_Rigidbody;

        private PUNAnimatorMonitor m_animatorMonitor;
        private Quaternion m_correctPlayerRot;
        private Vector3 m_targetLookPosition;

        private float m_HorizontalMovement;
        private float m_ForwardMovement;
        private Quaternion m_LookRotation;

        private FinalIKControllerBridge ikController;

        private string[] animatorData;
        private object[] animatorData1;
        private string[] newData;
        private string data;


        private void Start()
        {
            // Each component is fetched from this same GameObject, so all of them must sit beside
            // this one.
            m_view = GetComponent<PhotonView>();
            m_Controller = GetComponent<RigidbodyCharacterController>();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_animatorMonitor = GetComponent<PUNAnimatorMonitor>();
            ikController = GetComponent<FinalIKControllerBridge>();

            SharedManager.InitializeSharedFields(Utility.FindCamera(this.gameObject).gameObject, this);

            if (!m_view.IsMine)
            {
                // Only copies owned by other players are turned into passive replicas, through the
                // Scheduler 0.5 seconds after Start rather than at once.
                Scheduler.Schedule(0.5f, DisableCharacter);
            }


        }


        void OnEnable()
        {
            RegisterEvents();
        }

        void OnDisable()
        {
            UnregisterEvents();
        }



        private void Update()
        {

            if (!base.photonView.IsMine)
            {
                m_animatorMonitor.SetHorizontalInputValue(m_HorizontalMovement);
                m_animatorMonitor.SetForwardInputValue(m_ForwardMovement);

                // Lerp with t = deltaTime × 4 moves part of the way each frame; at 60 fps t is
                // about 0.067, so the target covers roughly 6.7% of the remaining distance per
                // frame.
                ikController.m_Target.position = Vector3.Lerp(ikController.m_Target.position, m_targetLookPosition, Time.deltaTime * 4.0f);
            }
        }



        public void SendAnimatorRPC(int stateHash, float normalizedDuration, int layer, float normalizedTime, float speedMultiplier)
        {

        }

        private void RegisterEvents()
        {


        }

        private void UnregisterEvents()
        {


        }


        private void DisableCharacter()
        {
            // Input goes first, then root motion is forced and the collider, movement and
            // rigidbody physics are turned off. IK target updates stop so that only the Lerp in
            // Update moves the look target. Finally, ControllerHandler is disabled.
            EventHandler.ExecuteEvent(gameObject, "OnAllowGameplayInput", false);


            this.m_Controller.ForceRootMotion = true;
            this.m_Controller.CapsuleCollider.enabled = false;
            this.m_Controller.StopMovement();

            this.m_Rigidbody.isKinematic = true;

            this.ikController.updateTarget = false;


            this.GetComponent<ControllerHandler>().enabled = false;


        }




        [PunRPC]
        public void SyncAnimatorMonitor(string data)
        {
            // Expects five fields in the order
            // stateHash|normalizedDuration|layer|normalizedTime|speedMultiplier, for example
            // "123|0.2|0|0|1"; with fewer parts the indexing throws.
            string[] newData = data.Split('|');

            m_animatorMonitor.CrossFadeNetwork(
                int.Parse(newData[0]),
                float.Parse(newData[1]),
                int.Parse(newData[2]),
                float.Parse(newData[3]),
                float.Parse(newData[4]));
        }
    }
}
