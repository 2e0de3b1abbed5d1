using System.Collections;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using com.FenteRel.KingOfSteering2;
using Photon.Pun;

namespace Opsive.ThirdPersonController.Integrations.EVP
{
    /// <summary>
    /// The player is placed directly into the driver seat of the attached vehicle.
    /// </summary>
    public class DriveVehicleImmediate : Ability
    {
        // Internal references
        private Rigidbody m_Rigidbody;
        private PlayerInput m_PlayerInput;
        private CameraHandler m_CameraHandler;
        private CameraController m_CameraController;

        private CarPropertyAssigner contactedCarProperties;
        private CarTriggerProperties carStandPositioner;
        private bool m_CanStartAbility = true;

        /// <summary>
        /// Cache the component references.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_Rigidbody = GetComponent<Rigidbody>();
            m_PlayerInput = GetComponent<PlayerInput>();
            Camera mainCamera = Utility.FindCamera(gameObject);
            m_CameraHandler = mainCamera.GetComponent<CameraHandler>();
            m_CameraController = mainCamera.GetComponent<CameraController>();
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
            return true;
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            m_CanStartAbility = false;

            // Disable the inventory because the vehicle will have its own UI.
            EventHandler.ExecuteEvent(m_GameObject, "AllowInventory", false);

            // The car comes from the player control component, so one must already be attached; a
            // null car fails in SetCar.
            SetCar(GetCar());
            StartCoroutine(MoveToDriverSeat());
        }


        /// <summary>
        /// Returns the destination state that should be entered based on the specified layer.
        /// </summary>
        /// <param name="layer"></param>
        public override string GetDestinationState(int layer)
        {
            // Only the base layer changes state; other layers keep their current state.
            if (layer != m_AnimatorMonitor.BaseLayerIndex)
            {
                return string.Empty;
            }

			var state = "Driving";
            return "Driving." + state;
        }

        /// <summary>
        /// Check to see if the player wants to exit the vehicle.
        /// Don't move the character because the ability has full control over the rigidbody or the animator.
        /// </summary>
        /// <returns>Always returns true to ignore character movement.</returns>
        public override bool Move()
        {
            if (m_PlayerInput.GetButtonDown(InputName))
            {
                StopAbility();
            }

            // Returning true every frame keeps the character controller from applying its own
            // movement while seated.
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
            // Wait briefly to allow the exit to finish before allowing an enter.
            Scheduler.Schedule(0.1f, AllowAbilityStart);
        }

        private CarPropertyAssigner GetCar()
        {
            // In multiplayer the attached car is read from the network player control, otherwise
            // from the local one.
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                return GetComponent<PlayerControlNetwork>().GetAttachedCar();

            }
            else
            {
                return GetComponent<PlayerControl>().GetAttachedCar();
            }
        }

        private void SetCar(CarPropertyAssigner target)
        {
            contactedCarProperties = target;
            // The immediate entry always uses the left side stand position.
            carStandPositioner = contactedCarProperties.leftSideTriggerProperties;
        }

        /// <summary>
        /// The vehicle should control all input while the character is seated. This method notifies that driving has started.
        /// </summary>
        private void SwitchControllers()
        {
            EventHandler.ExecuteEvent<CarPropertyAssigner>(m_GameObject, "OnDrivingImmidiateStarted", contactedCarProperties);
        }

        /// <summary>
        /// Allow the ability to start.
        /// </summary>
        private void AllowAbilityStart()
        {
            m_CanStartAbility = true;
        }

        /// <summary>
        /// Resets the position of the transform based on values specified in the vehicle trigger.
        /// </summary>
        private void SetProperties()
        {
            // Reset the position and make the character the child of the trigger target so it will move with the vehicle.
            m_Transform.SetParent(carStandPositioner.standPositioner);

            // Controller changes apply only to the locally owned character, or to any character in
            // local games.
            if (AllowChanges())
            {
                // Don't use the character controller because this character is seated in the vehicle.
                m_Controller.ForceRootMotion = true;
                m_Controller.CapsuleCollider.enabled = false;
                m_Controller.StopMovement();
            }
        }

        private void ToggleColliders(bool state)
        {
            var components = m_Transform.GetComponentsInChildren<Collider>();
            for (int i = 0; i < components.Length; i++)
            {
                components[i].enabled = state;
            }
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

                // Unlike the side-entry abilities, control is passed here before the move rather
                // than at its end.
                GetComponent<ControllerHandler>().enabled = false;
                m_Rigidbody.isKinematic = true;

                // Stop any movement while getting to seat.
                m_Controller.StopMovement();
            }

            // This runs for remote copies too, so their capsule does not push against the car
            // while they ride in it.
            m_Controller.CapsuleCollider.enabled = false;
            m_Transform.SetParent(contactedCarProperties.leftSideTriggerProperties.standPositioner);


        }

        private bool AllowChanges()
        {
            // Local games always allow changes; in multiplayer only the owner of the PhotonView
            // may change input, camera and physics.
            return (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer && GetComponent<PhotonView>().IsMine) || DataManager.Instance.gameType == DataManager.GameTye.Local; ;
        }

        private IEnumerator MoveToDriverSeat()
        {
            DisablePreControl();
            SetProperties();



            // Progress rises by 4 per second, so the move into the seat takes about 0.25 seconds
            // regardless of frame rate.
            var t = 4f;
            float timeL = 0;

            // Source and target are local to the stand positioner, because the character was
            // parented to it just before.
            var source = m_Transform.localPosition;
            var sourceRot = m_Transform.localRotation;

            // Unlike the side-entry abilities, the height of the seat offset is kept, so the
            // character also moves vertically into the seat.
            var target = contactedCarProperties.positionDisplace;

            var tr = Quaternion.identity;

            // timeL can pass 1 on the last frame; the values are set exactly after the loop.
            while (timeL < 1f)
            {
                timeL = timeL + t * Time.deltaTime;
                m_Transform.localPosition = Vector3.Lerp(source, target, timeL);
                m_Transform.localRotation = Quaternion.Slerp(sourceRot, tr, timeL);

                yield return 0;
            }

            // Set exact values after the loop so that frame timing leaves no leftover offset.
            m_Transform.localPosition = target;
            m_Transform.localRotation = tr;

            // Driving is announced only after the seat is reached; stopping the ability first
            // halts this coroutine, so no event is sent.
            SwitchControllers();

            // Cleared at start and set again here, so the ability can be restarted once the
            // character is seated.
            m_CanStartAbility = true;
        }
    }
}
