using System.Collections;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using RootMotion.FinalIK;
using com.FenteRel.KingOfSteering2;
using Photon.Pun;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
    /// <summary>
    /// The player can enter a vehicle when they press the specified button.
    /// </summary>
    public class GetInCarLeft : Ability
    {
        // Internal references
        private Rigidbody m_Rigidbody;
        private PlayerInput m_PlayerInput;
        private CameraHandler m_CameraHandler;
        private CameraController m_CameraController;

        [Tooltip("The distance away from the vehicle that the character can enter the car")]
        [SerializeField]
        private float m_EnterDistance = 0.75f;

        [Tooltip("The layer of the vehicle")]
        [SerializeField]
        private LayerMask m_VehicleLayer = 0;
        [SerializeField]
        private float m_MaxAngleToEnter = 0.6f;

        private FullBodyBipedIK ikController;

        private CarPropertyAssigner contactedCarProperties;
        private CarTriggerProperties carStandPositioner;
        private PhotonView m_View;
        private bool m_CanStartAbility = true;
        private bool m_MovingToSeat;
        private Transform m_PrevParent;

        protected void OnEnable()
        {
            // Animation events drive the door and the finish notice, so the ability needs to be
            // enabled while the entry animation plays.
            EventHandler.RegisterEvent(m_GameObject, "OnAnimationEnd", OnEndAnimation);
            EventHandler.RegisterEvent(m_GameObject, "OpenDoor", OpenDoor);
            EventHandler.RegisterEvent(m_GameObject, "CloseDoor", CloseDoor);
        }
        private void OnDisable()
        {
            EventHandler.UnregisterEvent(m_GameObject, "OnAnimationEnd", OnEndAnimation);
            EventHandler.UnregisterEvent(m_GameObject, "OpenDoor", OpenDoor);
            EventHandler.UnregisterEvent(m_GameObject, "CloseDoor", CloseDoor);
        }

        /// <summary>
        /// Cache the component references.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ikController = GetComponent<FullBodyBipedIK>();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_PlayerInput = GetComponent<PlayerInput>();
            Camera mainCamera = Utility.FindCamera(gameObject);
            m_CameraHandler = mainCamera.GetComponent<CameraHandler>();
            m_CameraController = mainCamera.GetComponent<CameraController>();
            m_View = GetComponent<PhotonView>();
        }

        /// <summary>
        /// Can the ability be started?
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility()
        {
            if (!m_CanStartAbility)
            {
                return false;
            }
            // Entering is blocked in mid-air so the entry animation starts from the ground.
            if (!m_Controller.Grounded)
            {
                return false;
            }
            return CanInteractWithCar();
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            // The flag is cleared before anything else so a second start in the same frame cannot
            // run.
            m_CanStartAbility = false;
            // Disable the inventory because the vehicle will have its own UI.
            EventHandler.ExecuteEvent(m_GameObject, "AllowInventory", false);
            SetCar(GetCar());

            // The car is set before the base start, so the car is known when the animation state
            // is picked.
            base.AbilityStarted();

            m_MovingToSeat = true;
            StartCoroutine(MoveToDriverSeat());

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

			var state = "GetInVehicle";
            return "Driving." + state;
        }

        /// <summary>
        /// Don't move the character because the ability has full control over the rigidbody or the animator.
        /// </summary>
        /// <returns>Always returns true to ignore character movement.</returns>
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

            // Reset the persisted properties.
            m_CanStartAbility = false;
            StopAllCoroutines();
            if (m_MovingToSeat)
            {
                m_MovingToSeat = false;
                m_Transform.SetParent(m_PrevParent);
                m_Controller.CapsuleCollider.enabled = true;
                if (AllowChanges())
                {
                    m_Controller.ForceRootMotion = false;
                }
                SwitchControllers(true);
                EventHandler.ExecuteEvent(m_GameObject, "AllowInventory", true);
            }
            // Wait briefly to allow the exit to finish before allowing an enter.
            Scheduler.Schedule(0.1f, AllowAbilityStart);
        }
        private CarPropertyAssigner GetCar()
        {
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                return GetComponent<PlayerControlNetwork>().GetAttachedCar();

            }
            else
            {
                return GetComponent<PlayerControl>().GetAttachedCar();
            }
        }
        private void CloseDoor()
        {
            contactedCarProperties.driverSideDoor.CloseDoor();
        }
        private void OpenDoor()
        {
            Debug.Log("Open door here");
            contactedCarProperties.driverSideDoor.OpenDoor(0f);
        }

        private void OnEndAnimation()
        {
            EventHandler.ExecuteEvent(m_GameObject, "OnGetInCarDrivingSideFinished", contactedCarProperties);
        }

        /// <summary>
        /// Determines if the character can enter a vehicle. The character must be facing the vehicle from its side.
        /// </summary>
        /// <returns>True if the character can enter the car.</returns>
        private bool CanInteractWithCar()
        {
            return CanSeatInToCar();
        }

        private bool CanSeatInToCar()
        {
            RaycastHit hit;
            // The ray starts 0.75 above the feet, about waist height, so it hits the car body and
            // not the ground.
            if (Physics.Raycast(m_Transform.position + Vector3.up * 0.75f, m_Transform.forward, out hit, m_EnterDistance, m_VehicleLayer))
            {
                var target = hit.transform;
                var dir = (target.position - m_Transform.position).normalized;
                // Dot of the car's right axis with the direction to the car; above 0.6 means the
                // character stands on the car's left side. For example, standing straight to the
                // left gives about 1.
                var facing = Vector3.Dot(target.right, dir);

                if (facing > m_MaxAngleToEnter)
                {
                    // SetCar sends the attach event during the check, even if the door lock or
                    // ownership test below then fails.
                    SetCar(target);
                    if (contactedCarProperties == null)
                    {
                        return false;
                    }
                    if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
                    {
                        // A locked door blocks entry only in multiplayer; local games skip the
                        // lock check.
                        if (contactedCarProperties.IsCarDoorLocked(m_View))
                            return false;


                        // In multiplayer the player can enter only a car whose PhotonView is owned
                        // locally.
                        return contactedCarProperties.GetPhotonView().IsMine;

                    }
                    return true;

                }
            }

            return false;
        }

        private void SetCar(Transform target)
        {

            // The hit may be a child collider, so the car properties are looked up on the parents.
            contactedCarProperties = target.GetComponentInParent<CarPropertyAssigner>();
            if (contactedCarProperties != null)
            {
                carStandPositioner = contactedCarProperties.leftSideTriggerProperties;
                EventHandler.ExecuteEvent<CarPropertyAssigner>(gameObject, "SetAttachedCarFromAbility", contactedCarProperties);
            }
        }

        private void SetCar(CarPropertyAssigner target)
        {
            contactedCarProperties = target;
            carStandPositioner = contactedCarProperties.leftSideTriggerProperties;
            EventHandler.ExecuteEvent<CarPropertyAssigner>(gameObject, "SetAttachedCarFromAbility", contactedCarProperties);
        }

        private void ToggleColliders(bool state)
        {
            var components = m_Transform.GetComponentsInChildren<Collider>();
            for (int i = 0; i < components.Length; i++)
            {
                components[i].enabled = state;
            }
        }

        /// <summary>
        /// The player entered or exited the vehicle so the appropriate controllers should be active.
        /// </summary>
        /// <param name="characterActive">Should the character be controller by the player or the vehicle?</param>
        private void SwitchControllers(bool characterActive)
        {
            if (AllowChanges())
            {
                EventHandler.ExecuteEvent(m_GameObject, "OnAllowGameplayInput", characterActive);
                // Passing false turns off every collider under the character, including ones on
                // held items.
                ToggleColliders(characterActive);


                // Disabling the camera or m_CameraHandler.AbilityStartActivating will preven the CameraHandler from updating the position to get in or out of a corner.
                m_CameraHandler.enabled = m_CameraController.enabled = characterActive;

                GetComponent<ControllerHandler>().enabled = characterActive;
                // A kinematic rigidbody keeps physics from moving the character while it is
                // parented to the car.
                m_Rigidbody.isKinematic = !characterActive;
            }
        }

        /// <summary>
        /// Allow the ability to start.
        /// </summary>
        private void AllowAbilityStart()
        {
            m_CanStartAbility = true;
        }

        private void DisablePreControl()
        {
            if (AllowChanges())
            {
                EventHandler.ExecuteEvent(m_GameObject, "OnAllowGameplayInput", false);
                ToggleColliders(false);


                // Disabling the camera or m_CameraHandler.AbilityStartActivating will preven the CameraHandler from updating the position to get in or out of a corner.
                m_CameraHandler.enabled = m_CameraController.enabled = false;

                // Don't use the character controller because this character is seated in the vehicle.
                m_Controller.ForceRootMotion = true;

                // Stop any movement while getting to seat.
                m_Controller.StopMovement();
            }

            m_Controller.CapsuleCollider.enabled = false;
            // Parenting happens on every client, so remote copies also follow the car.
            m_PrevParent = m_Transform.parent;
            m_Transform.SetParent(contactedCarProperties.leftSideTriggerProperties.standPositioner);
        }

        private bool AllowChanges()
        {
            return (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer && GetComponent<PhotonView>().IsMine) || DataManager.Instance.gameType == DataManager.GameTye.Local; ;
        }

        private IEnumerator MoveToDriverSeat()
        {
            DisablePreControl();
            var t = 4f;
            float timeL = 0;

            var source = m_Transform.localPosition;
            var sourceRot = m_Transform.localRotation;

            var target = contactedCarProperties.positionDisplace;
            // The height of the seat offset is replaced by the current height, so the character
            // only slides sideways and leaves height to the animation.
            target.y = source.y;

            var tr = Quaternion.identity;

            // At 4 per second the slide lasts about 0.25 seconds.
            while (timeL < 1f)
            {
                timeL = timeL + t * Time.deltaTime;
                m_Transform.localPosition = Vector3.Lerp(source, target, timeL);
                m_Transform.localRotation = Quaternion.Lerp(sourceRot, tr, timeL);

                yield return 0;
            }

            m_Transform.localPosition = target;
            m_Transform.localRotation = tr;

            // Control goes to the vehicle only at the end; an early stop cancels this coroutine,
            // and AbilityStopped gives control back to the character.
            m_MovingToSeat = false;
            SwitchControllers(false);
        }
    }
}
