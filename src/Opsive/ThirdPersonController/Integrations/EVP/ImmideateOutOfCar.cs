/*
 * Runs a character ability that pulls the player out of a car at once, with no exit animation or
 * door handling. Starting depends only on the m_CanStartAbility flag. A coroutine waits one frame,
 * lifts the character one unit, and then calls SwitchControllers. That call restores input,
 * colliders, camera and physics, unparents the character and raises the immediate-exit events.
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
    /// No end-of-animation event exists here, so after a start m_CanStartAbility comes back to true
    /// only through AbilityStopped's scheduled callback.
    /// </summary>
    public class ImmideateOutOfCar : Ability
    {
        private Rigidbody m_Rigidbody;
        private PlayerInput m_PlayerInput;
        private CameraHandler m_CameraHandler;
        private CameraController m_CameraController;
        private FullBodyBipedIK ikController;
        private bool m_CanStartAbility = true;

        /// <summary>
        /// Initialize the Default Values.
        /// </summary>
        protected override void Awake()
        {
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
        public override bool CanStartAbility()
        {
            if (!m_CanStartAbility) {
                return false;
            }
            // No car or raycast check is made; the flag alone decides.
            return true;
        }

        protected override void AbilityStarted() {
            base.AbilityStarted();
            m_CanStartAbility = false;
            // The coroutine is started by name, so the string must match the method's name.
            StartCoroutine("MovePlayerLittleUp");
        }

        /// <summary>
        /// get the name of the next state.
        /// </summary>
        /// <param name="layer"> the current layer.</param>
        /// <returns>next state name</returns>
        public override string GetDestinationState(int layer)
        {
            // Returns an empty name for every layer, so this ability requests no animator state.
            return string.Empty;
        }

        /// <summary>
        /// The ability is in control of the GameObject's movement.
        /// </summary>
        /// <returns>True if the ability is currently in control of the GameObject's movement.</returns>
        public override bool Move()
        {
            // Pressing the ability's input again stops it; while the ability runs it keeps control
            // of movement.
            if (m_PlayerInput.GetButtonDown(InputName)) {
                StopAbility();
            }
            return true;
        }

        protected override void AbilityStopped()
        {
            base.AbilityStopped();
            m_CanStartAbility = false;
            // This is the only path that sets the flag back to true, 0.1 s after the stop.
            Scheduler.Schedule(0.1f, AllowAbilityStart);
        }

        private System.Collections.IEnumerator MovePlayerLittleUp() {
            // Waits one frame before moving the character.
            yield return 0;
            // Lifts the character one unit in world space. SwitchControllers then unparents it,
            // and the world pose is kept.
            m_Transform.position += Vector3.up;
            SwitchControllers(true);
        }



        private void ToggleColliders(bool state) {
            var colliders = m_Transform.GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++) {
                colliders[i].enabled = state;
            }
        }
        private void SwitchControllers(bool characterActive) {

            // Only the local owner or local play changes input, colliders, camera,
            // ControllerHandler and rigidbody. The capsule, unparenting and events run for every
            // instance.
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

            // The events go to listeners on this GameObject; EnableCarInput with false turns the
            // car input off.
            EventHandler.ExecuteEvent(m_GameObject, "OnGetOutOfCarImmediate");
            EventHandler.ExecuteEvent<bool>(m_GameObject, "AllowInventory", true);
            EventHandler.ExecuteEvent<bool>(m_GameObject, "EnableCarInput", false);
        }
        private void AllowAbilityStart() {
            m_CanStartAbility = true;
        }

        /// <summary>
        /// Returns true for a locally owned PhotonView in multiplayer or for Local games, and false
        /// for any other game type.
        /// </summary>
        private bool AllowChanges() {
            return (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer && GetComponent<Photon.Pun.PhotonView>().IsMine) || DataManager.Instance.gameType == DataManager.GameTye.Local;
        }
    }
}
