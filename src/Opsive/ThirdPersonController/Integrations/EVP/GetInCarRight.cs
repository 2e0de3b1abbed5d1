using System.Collections;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using RootMotion.FinalIK;
using Photon.Pun;
using com.FenteRel.KingOfSteering2;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
    /// <summary>
    /// The player can enter a vehicle when they press the specified button.
    /// </summary>
    public class GetInCarRight : Ability
    {
        [Tooltip("The layer of the vehicle")]
        [SerializeField]
        private LayerMask m_VehicleLayer = 0;

        [Tooltip("The distance away from the vehicle that the character can enter the car")]
        [SerializeField]
        private float m_EnterDistance = 0.75f;
        [SerializeField]
        private float m_MaxAngleToEnter = 0.6f;
        // Internal references
        private Rigidbody m_Rigidbody;
        private PlayerInput m_PlayerInput;
        private CameraHandler m_CameraHandler;
        private CameraController m_CameraController;

        private FullBodyBipedIK ikController;

        private CarPropertyAssigner contactedCarProperties;

        private bool m_CanStartAbility = true;
        private PhotonView m_View;
        private bool m_MovingToSeat;
        private Transform m_PrevParent;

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

        protected void OnEnable()
        {
            // These event names end in R, so left and right animation events reach only their own
            // ability.
            EventHandler.RegisterEvent(m_GameObject, "OnAnimationEndR", OnEndAnimation);
            EventHandler.RegisterEvent(m_GameObject, "OpenDoorR", OpenDoor);
            EventHandler.RegisterEvent(m_GameObject, "CloseDoorR", CloseDoor);
        }
        private void OnDisable()
        {
            EventHandler.UnregisterEvent(m_GameObject, "OnAnimationEndR", OnEndAnimation);
            EventHandler.UnregisterEvent(m_GameObject, "OpenDoorR", OpenDoor);
            EventHandler.UnregisterEvent(m_GameObject, "CloseDoorR", CloseDoor);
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
            m_CanStartAbility = false;
            SetCar(GetCar());

            base.AbilityStarted();

            // Disable the inventory because the vehicle will have its own UI.
            EventHandler.ExecuteEvent(m_GameObject, "AllowInventory", false);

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

            var state = "GetInVehicleR";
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
            // The null check lets a door event arriving with no car do nothing.
            if (contactedCarProperties != null)
            {
                contactedCarProperties.rightSideDoor.CloseDoor();
            }
        }
        private void OpenDoor(){
            if (contactedCarProperties != null)
            {
                contactedCarProperties.rightSideDoor.OpenDoor(0f);
            }
        }
        private void OnEndAnimation()
        {
            Debug.Log("On ENd Right side called");
            EventHandler.ExecuteEvent(gameObject, "OnGetInCarRightSideFinished", contactedCarProperties);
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
            if (Physics.Raycast(m_Transform.position + Vector3.up * 0.75f, m_Transform.forward, out hit, m_EnterDistance, m_VehicleLayer))
            {
                var targetTransform = hit.transform;

                // A value below -0.6 means the character stands on the car's right side, the
                // mirror of the left-side test.
                var facing = Vector3.Dot(targetTransform.right, (targetTransform.position - m_Transform.position).normalized);

                if (facing < -m_MaxAngleToEnter)
                {
                    SetCar(targetTransform);

                    if (contactedCarProperties == null)
                        return false;
                    // The lock check runs in every game type, but only when a PhotonView is
                    // present; ownership of the car is not checked.
                    if (m_View != null && contactedCarProperties.IsCarDoorLocked(m_View))
                        return false;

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
                EventHandler.ExecuteEvent<CarPropertyAssigner>(gameObject, "SetAttachedCarFromAbility", contactedCarProperties);
            }
        }

        private void SetCar(CarPropertyAssigner target)
        {

            contactedCarProperties = target;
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
            m_PrevParent = m_Transform.parent;

            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                // The car is read here before the null check below, so a missing car fails on this
                // line.
                Debug.Log("contactedCarProperties.GetPhotonView().IsMine : " + contactedCarProperties.GetPhotonView().IsMine);





                // In multiplayer the right-side rider takes hangout slot 0 and is parented to its
                // hip position, not the right stand position.
                if (contactedCarProperties != null)
                    contactedCarProperties.SetHangOutState(0, GetComponent<PlayerControlNetwork>());

                // Slot 0 is used every time, so this assumes the slot is free.
                m_Transform.SetParent(contactedCarProperties.hangoutSlots[0].hipPositioner);



            }
            else
                m_Transform.SetParent(contactedCarProperties.rightSideTriggerProperties.standPositioner);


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
            // The height of the seat offset is replaced by the current height, so only the
            // horizontal position changes.
            target.y = source.y;

            var tr = Quaternion.identity;

            // At 4 per second the move lasts about 0.25 seconds; exact values are set after the
            // loop.
            while (timeL < 1f)
            {
                timeL = timeL + t * Time.deltaTime;
                m_Transform.localPosition = Vector3.Lerp(source, target, timeL);
                m_Transform.localRotation = Quaternion.Lerp(sourceRot, tr, timeL);

                yield return 0;
            }

            m_Transform.localPosition = target;
            m_Transform.localRotation = tr;


            m_MovingToSeat = false;
            SwitchControllers(false);
        }
    }
}
