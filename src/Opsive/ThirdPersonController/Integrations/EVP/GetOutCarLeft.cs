/*
 * Runs a character ability that takes the player out of a car through the driver-side door.
 * Starting needs the m_CanStartAbility flag and a clear raycast beside the door's outer target.
 * Once started, the ability caches the attached car, runs a coroutine that eases the character's
 * local pose, and sends the animator to Driving.GetOutVehicle. Animation events then open and
 * close the driver door. At the end, SwitchControllers hands control back: it restores input,
 * colliders, camera and physics, unparents the character and raises the exit events.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using Photon.Pun;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
    using com.FenteRel.KingOfSteering2;
    using Opsive.ThirdPersonController.Integration.FinalIK;

    /// <summary>
    /// m_CanStartAbility is false from AbilityStarted until the OnAnimationEndOut event, and for
    /// 0.1 s after AbilityStopped. contactedCarProperties is the car whose driver door the
    /// OpenDoorOut and CloseDoorOut events move.
    /// </summary>
    public class GetOutCarLeft : Ability
    {
        private Rigidbody m_Rigidbody;
        private PlayerInput m_PlayerInput;
        private CameraHandler m_CameraHandler; 
        private CameraController m_CameraController;
        private IkPoser ikController;
        private bool m_CanStartAbility = true;
        private CarPropertyAssigner contactedCarProperties;
        private Transform carStandPositioner;
        /// <summary>
        /// Reads the driver door target on every access, fetching the attached car each time;
        /// stays at its last value when no car is found.
        /// </summary>
        private Transform DoorOuterTransform
        {
            get
            {
                // GetCar runs on every read, and a found car also replaces contactedCarProperties.
                // CanInteractWithCar reads this property three times, so one check can query the
                // player controller three times.
                var car = GetCar();
                if (car != null)
                {
                    contactedCarProperties = car;
                    m_DoorOuterTransform = contactedCarProperties.driverSideDoor.outerTarget;
                }
                return m_DoorOuterTransform;
            }
        }
        private Transform m_DoorOuterTransform;

        /// <summary>
        /// Register for any events.
        /// </summary>
        protected void OnEnable()
        {
            EventHandler.RegisterEvent(m_GameObject, "OnAnimationEndOut", OnEndAnimation);
            EventHandler.RegisterEvent(m_GameObject, "OpenDoorOut", OpenDoor);
            EventHandler.RegisterEvent(m_GameObject, "CloseDoorOut", CloseDoor);
        }

        /// <summary>
        /// Unregister for any events.
        /// </summary>
        private void OnDisable()
        {
            EventHandler.UnregisterEvent(m_GameObject, "OnAnimationEndOut", OnEndAnimation);
            EventHandler.UnregisterEvent(m_GameObject, "OpenDoorOut", OpenDoor);
            EventHandler.UnregisterEvent(m_GameObject, "CloseDoorOut", CloseDoor);
        }

        /// <summary>
        /// Initialize the Default Values.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ikController= this.gameObject.GetComponent<IkPoser>();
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
        public override bool CanStartAbility()
        {
            if (!m_CanStartAbility) {
                return false;
            }
            // The start is refused only when the door-side raycast hits something; with no door
            // target it is allowed.
            return CanInteractWithCar();
        }

        protected override void AbilityStarted() {
            base.AbilityStarted();
            m_CanStartAbility = false;
            SetCar(GetCar());
            // The coroutine is started by name, so the string must match the method name. The
            // activeSelf check avoids starting a coroutine on an inactive GameObject, which Unity
            // refuses.
            if (this.gameObject != null && this.gameObject.activeSelf)
                StartCoroutine("MoveToDriverSeat");
        }

        /// <summary>
        /// get the name of the next state.
        /// </summary>
        /// <param name="layer"> the current layer.</param>
        /// <returns>next state name</returns>
        public override string GetDestinationState(int layer)
        {
            // Only the base layer gets a state, and it always gets "Driving.GetOutVehicle"; every
            // other layer receives an empty name.
            if (layer != m_AnimatorMonitor.BaseLayerIndex)
                return string.Empty;
            var clipName = "GetOutVehicle";
            return "Driving." + clipName;
        }

        /// <summary>
        /// The ability is in control of the GameObject's movement.
        /// </summary>
        /// <returns>True if the ability is currently in control of the GameObject's movement.</returns>
        public override bool Move()
        {
            // Pressing the ability's input again stops it. Returning true keeps movement under
            // this ability for as long as it runs.
            if (m_PlayerInput.GetButtonDown(InputName)) {
                StopAbility();
            }
            return true;
        }

        protected override void AbilityStopped()
        {
            base.AbilityStopped();
            m_CanStartAbility = false;
            // Clearing the flag keeps the ability from starting again until AllowAbilityStart runs
            // 0.1 s later.
            Scheduler.Schedule(0.1f, AllowAbilityStart);
        }

        private CarPropertyAssigner GetCar() {
            // In multiplayer the attached car comes from PlayerControlNetwork, and in every other
            // game type from PlayerControl. The chosen component has to be on this GameObject.
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer) {
                return GetComponent<PlayerControlNetwork>().GetAttachedCar();
            } else {

                return GetComponent<PlayerControl>().GetAttachedCar();
            }
        }

        // CLOSE DOOR
        private void CloseDoor()
        {
            contactedCarProperties.driverSideDoor.CloseDoor();
        }

        // OPEN DOOR
        private void OpenDoor()
        {
            contactedCarProperties.driverSideDoor.OpenDoor();
        }

        private void OnEndAnimation() {
            SwitchControllers(true);
            m_CanStartAbility = true;
        }
        /// <summary>
        /// Eases the character toward 0.9 units below the parent origin, with the parent's
        /// rotation. anim rises by 4 × deltaTime per frame, so at 60 fps (deltaTime about 0.0167)
        /// it gains about 0.067 per frame and reaches 1 after about 15 frames, a quarter second.
        /// </summary>
        private System.Collections.IEnumerator MoveToDriverSeat() {
            var speed = 4f;
            var anim = 0f;
            var startingPosition = m_Transform.localPosition;
            var startingRotation = m_Transform.localRotation;
            var endPosition = Vector3.down*.9f;
            var endRotation = Quaternion.identity;

            //incase the pararent isnt there
            if (m_Transform.parent == null)
            {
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
            // The ray runs 0.5 units from the door target along its negative right axis, and any
            // hit refuses the start.
            if (Physics.Raycast(DoorOuterTransform.position, -DoorOuterTransform.transform.TransformDirection(Vector3.right), out hit, .5f)) {
                return false;
            }
            return true;
        }
        private void SetCar(CarPropertyAssigner car) {
            contactedCarProperties = car;
            if (contactedCarProperties!=null) {
                carStandPositioner = contactedCarProperties.driverSideDoor.outerTarget;
            }
        }

        private void ToggleColliders(bool state) {
            var colliders = m_Transform.GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++) {
                colliders[i].enabled = state;
            }
        }
        /// <summary>
        /// The ownership check limits the input, collider, camera, ControllerHandler and rigidbody
        /// changes to the local owner or to local play. The capsule, unparenting and events below
        /// run for every instance.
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
            // SetParent(null) keeps the world pose, so the character stays where the exit
            // animation left it.
            m_Transform.SetParent(null);

            EventHandler.ExecuteEvent(m_GameObject, "OnGetOutFromDriverSide");
            EventHandler.ExecuteEvent<bool>(m_GameObject, "AllowInventory", true);
            EventHandler.ExecuteEvent<bool>(m_GameObject, "EnableCarInput", false);
        }
        private void AllowAbilityStart() {
            m_CanStartAbility = true;
        }

        /// <summary>
        /// Returns true for a locally owned PhotonView in multiplayer and for Local games, and
        /// false for any other game type.
        /// </summary>
        private bool AllowChanges() {
            return (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer && GetComponent<Photon.Pun.PhotonView>().IsMine) || DataManager.Instance.gameType == DataManager.GameTye.Local;
        }
    }
}
