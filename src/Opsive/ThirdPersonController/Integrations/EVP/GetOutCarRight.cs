/*
 * Runs a character ability that takes the player out of a car through its right-side door, using
 * OutR animation events and the Driving.GetOutVehicleR state. Starting needs the m_CanStartAbility
 * flag and a clear 0.5-unit raycast beside the right door's outer target. Once started, the
 * ability caches the car and runs a coroutine that eases the character's local pose. The OutR
 * events open and close the right door, then hand control back to the character, unparent it and
 * raise exit events. In multiplayer the car's hang-out state is also reset.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Photon.Pun;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using RootMotion.FinalIK;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
    using com.FenteRel.KingOfSteering2;

    /// <summary>
    /// m_CanStartAbility is false from AbilityStarted until the OnAnimationEndOutR event, and for
    /// 0.1 s after AbilityStopped. Here contactedCarProperties is set only by SetCar.
    /// </summary>
    public class GetOutCarRight : Ability
    {
        private Rigidbody m_Rigidbody;
        private PlayerInput m_PlayerInput;
        private CameraHandler m_CameraHandler;
        private CameraController m_CameraController;
        private FullBodyBipedIK ikController;
        private bool m_CanStartAbility = true;
        private CarPropertyAssigner contactedCarProperties;
        private Transform carStandPositioner;
        /// <summary>
        /// Reads the right door target of the currently attached car each time.
        /// </summary>
        private Transform DoorOuterTransform {
            get {
                var car = GetCar();
                // A missing car resets the target to null rather than keeping the previous one.
                // CanInteractWithCar then allows the start without a raycast.
                m_DoorOuterTransform = car != null ? car.rightSideDoor.outerTarget : null;
                return m_DoorOuterTransform;
            }
 
        }
        private Transform m_DoorOuterTransform;

        /// <summary>
        /// Register for any events.
        /// </summary>
        protected void OnEnable() {
            // The R suffix keeps these apart from the left-side ability's Out events on the same
            // GameObject. The clips must fire these exact names.
            EventHandler.RegisterEvent(m_GameObject, "OnAnimationEndOutR", OnEndAnimation);
            EventHandler.RegisterEvent(m_GameObject, "OpenDoorOutR", OpenDoor);
            EventHandler.RegisterEvent(m_GameObject, "CloseDoorOutR", CloseDoor);
        }

        /// <summary>
        /// Unregister for any events.
        /// </summary>
        private void OnDisable() {
            EventHandler.UnregisterEvent(m_GameObject, "OnAnimationEndOutR", OnEndAnimation);
            EventHandler.UnregisterEvent(m_GameObject, "OpenDoorOutR", OpenDoor);
            EventHandler.UnregisterEvent(m_GameObject, "CloseDoorOutR", CloseDoor);
        }

        /// <summary>
        /// Initialize the Default Values.
        /// </summary>
        protected override void Awake() {
            base.Awake();
            ikController = this.gameObject.GetComponent<FullBodyBipedIK>();
            m_Rigidbody = this.gameObject.GetComponent<Rigidbody>();
            m_PlayerInput = this.gameObject.GetComponent<PlayerInput>();
            var camera = Utility.FindCamera(gameObject);
            m_CameraHandler = camera.GetComponent<CameraHandler>();
            m_CameraController = camera.GetComponent<CameraController>();
        }

        /// <summary>
        /// Returns true if the ability can be started.
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility() {
            if (!m_CanStartAbility) {
                return false;
            }
            // The start is refused only when the raycast beside the right door hits something.
            return CanInteractWithCar();
        }

        protected override void AbilityStarted() {
            base.AbilityStarted();
            m_CanStartAbility = false;
            // Caches the car that the door events and the hang-out reset in SwitchControllers act
            // on; it may be null.
            SetCar(GetCar());
            // The coroutine is started by name, so the string must match the method name. The
            // activeSelf check avoids starting a coroutine on an inactive GameObject.
            if (this.gameObject != null && this.gameObject.activeSelf)
                StartCoroutine("MoveToDriverSeat");
        }

        /// <summary>
        /// get the name of the next state.
        /// </summary>
        /// <param name="layer"> the current layer.</param>
        /// <returns>next state name</returns>
        public override string GetDestinationState(int layer) {
            // Only the base layer gets a state, "Driving.GetOutVehicleR"; every other layer
            // receives an empty name.
            if (layer != m_AnimatorMonitor.BaseLayerIndex)
                return string.Empty;
            var clipName = "GetOutVehicleR";
            return "Driving." + clipName;
        }

        /// <summary>
        /// The ability is in control of the GameObject's movement.
        /// </summary>
        /// <returns>True if the ability is currently in control of the GameObject's movement.</returns>
        public override bool Move() {
            // Pressing the ability's input again stops it. Returning true keeps movement under
            // this ability while it runs.
            if (m_PlayerInput.GetButtonDown(InputName)) {
                StopAbility();
            }
            return true;
        }

        protected override void AbilityStopped() {
            base.AbilityStopped();
            m_CanStartAbility = false;
            // The flag stays false until AllowAbilityStart runs 0.1 s later.
            Scheduler.Schedule(0.1f, AllowAbilityStart);
        }

        private CarPropertyAssigner GetCar() {
            // In multiplayer the car comes from PlayerControlNetwork, and otherwise from
            // PlayerControl; that component must be on this GameObject.
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer) {
                return GetComponent<PlayerControlNetwork>().GetAttachedCar();
            } else {

                return GetComponent<PlayerControl>().GetAttachedCar();
            }
        }

        // CLOSE DOOR
        private void CloseDoor() {
            // With no car cached at start, the event does nothing.
            if (contactedCarProperties != null) {
                contactedCarProperties.rightSideDoor.CloseDoor();
            }
        }

        // OPEN DOOR
        private void OpenDoor() {
            if (contactedCarProperties != null) {
                contactedCarProperties.rightSideDoor.OpenDoor();
            }
        }

        private void OnEndAnimation() {
            SwitchControllers(true);
            m_CanStartAbility = true;
        }
        /// <summary>
        /// Eases the character toward 0.9 units below the parent origin, with the parent's
        /// rotation, at 4 × deltaTime per frame. At 30 fps (deltaTime about 0.033) anim gains about
        /// 0.133 per frame and passes 1 on the eighth frame.
        /// </summary>
        private System.Collections.IEnumerator MoveToDriverSeat() {
            var speed = 4f;
            var anim = 0f;
            var startingPosition = m_Transform.localPosition;
            var startingRotation = m_Transform.localRotation;
            var endPosition = Vector3.down * .9f;
            var endRotation = Quaternion.identity;

            //incase the pararent isnt there
            if (m_Transform.parent == null) {
                startingPosition = m_Transform.position;
                endPosition = m_Transform.position;
                startingRotation = m_Transform.rotation;
                endRotation = m_Transform.rotation;
            }

            while (anim < 1f) {
                anim += speed * Time.deltaTime;
                m_Transform.localPosition = Vector3.Lerp(startingPosition, endPosition, anim);
                m_Transform.localRotation = Quaternion.Lerp(startingRotation, endRotation, anim);
                yield return 0;
            }
            m_Transform.localPosition = endPosition;
            m_Transform.localRotation = endRotation;

        }
        private bool CanInteractWithCar() {
            if (!DoorOuterTransform) {
                return true;
            }

            RaycastHit hit;
            // Here the ray runs 0.5 units along the door target's positive right axis, opposite to
            // the left-side check, and any hit refuses the start.
            if (Physics.Raycast(DoorOuterTransform.position, DoorOuterTransform.transform.TransformDirection(Vector3.right), out hit, .5f)) {
                return false;
            }
            return true;
        }
        private void SetCar(CarPropertyAssigner car) {
            contactedCarProperties = car;
            if (contactedCarProperties != null) {
                carStandPositioner = contactedCarProperties.rightSideDoor.outerTarget;
            }
        }

        private void ToggleColliders(bool state) {
            var colliders = m_Transform.GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++) {
                colliders[i].enabled = state;
            }
        }
        /// <summary>
        /// Only the local owner or local play changes input, colliders, camera, ControllerHandler
        /// and rigidbody. The capsule, unparenting and events run for every instance.
        /// </summary>
        private void SwitchControllers(bool characterActive) {

            if (AllowChanges()) {
                EventHandler.ExecuteEvent<bool>(m_GameObject, "OnAllowGameplayInput", characterActive);

                ToggleColliders(characterActive);
                m_CameraHandler.enabled = m_CameraController.enabled = characterActive;

                // Reset the pitch and roll.
                Vector3 eulerAngles = m_Transform.eulerAngles;
                eulerAngles.x = eulerAngles.z = 0;
                m_Transform.eulerAngles = eulerAngles;

                // Rotate the camera based on the vehicle direction.
                m_Controller.ForceRootMotion = false;
                m_CameraController.ImmediatePosition();

                gameObject.GetComponent<ControllerHandler>().enabled = characterActive;

                m_Rigidbody.isKinematic = !characterActive;
                CameraSwitcher.Instance.SetPlayerCamera(true);


            }
            m_Controller.CapsuleCollider.enabled = true;
            m_Transform.SetParent(null);

            // In multiplayer, passes 0 and null to SetHangOutState on the cached car; this is
            // skipped when no car was cached.
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer) {
                if (contactedCarProperties != null) {
                    contactedCarProperties.SetHangOutState(0, null);
                }
            }
            EventHandler.ExecuteEvent(m_GameObject, "OnGetOutFromRightSide");
            EventHandler.ExecuteEvent<bool>(m_GameObject, "AllowInventory", true);
            EventHandler.ExecuteEvent<bool>(m_GameObject, "EnableCarInput", false);
        }
        private void AllowAbilityStart() {
            m_CanStartAbility = true;
        }

        /// <summary>
        /// Returns true for a locally owned PhotonView in multiplayer or for Local games, and false
        /// otherwise.
        /// </summary>
        private bool AllowChanges() {
            return (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer && GetComponent<Photon.Pun.PhotonView>().IsMine) || DataManager.Instance.gameType == DataManager.GameTye.Local;
        }
    }
}
