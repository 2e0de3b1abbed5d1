/*
 * Switches the main camera between a car-following controller and a third-person player
 * controller. The player side also uses the CameraMonitor, CameraZoomHandler and CameraHandler
 * components, which must sit on this same GameObject for the GetComponent calls to work.
 * isFreeRoamCamera records which side is active, so ToggleAllCameras can restore it.
 * isSwitchingInProcess keeps LateUpdate from running while a switch is pending. Instance is a
 * static handle set in Awake and cleared in OnDestroy.
 */
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Wrappers;
using FenteRel.CharacterController;
using System.Collections;
using FenteRel.VehicleCamera;
using UnityEngine;
using TorveVel.Templates.CarConfigurations;

namespace com.FenteRel.KingOfSteering2
{
    // Hangout Camera Scripts

    public class CameraSwitcher : MonoBehaviour
    {
        /// <summary>
        /// The last CameraSwitcher to awaken overwrites this, and any instance being destroyed
        /// resets it to null.
        /// </summary>
        public static CameraSwitcher Instance;
        public global::FenteRel.VehicleCamera.CameraController carCameraController;
        public Opsive.ThirdPersonController.Wrappers.CameraController playerCameraController;

        public AnimationCurve cameraMoveCurve;
        public float switchDamping = 0.5f;

        private Camera _viewCamera;
        private bool isFreeRoamCamera;
        private bool isSwitchingInProcess;

        private Transform attachedCamera;

        public Camera ViewCamera => _viewCamera;

        private void Awake()
        {
            Instance = this;

            // This needs a camera tagged MainCamera to exist at Awake; otherwise the next line
            // throws.
            _viewCamera = Camera.main;
            attachedCamera = _viewCamera.transform;
        }

        private void LateUpdate()
        {
            if (isFreeRoamCamera && !isSwitchingInProcess)
            {
                StickCameraToPlayer();
            }
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void SetHangoutCamera()
        {
            isFreeRoamCamera = false;

            playerCameraController.enabled = false;

            GetComponent<CameraMonitor>().enabled = false;
            GetComponent<CameraZoomHandler>().enabled = false;
            GetComponent<CameraHandler>().enabled = false;
        }
        /// <summary>
        /// This overload does not read assigner. It turns off both the player and car controllers,
        /// so nothing drives the camera until another Set call or ToggleAllCameras.
        /// </summary>
        public void SetHangoutCamera(CarPropertyAssigner assigner)
        {
            isFreeRoamCamera = false;

            playerCameraController.enabled = false;

            GetComponent<CameraMonitor>().enabled = false;
            GetComponent<CameraZoomHandler>().enabled = false;
            GetComponent<CameraHandler>().enabled = false;

            isSwitchingInProcess = true;
            carCameraController.enabled = false;
            Debug.LogError("Set Car Camera");
        }
        public void SetCarCamera(CarPropertyAssigner assigner)
        {
            // This reads the CameraTargetSetup from the car object, so the car must carry that
            // component.
            SetCarCamera(assigner.GetComponent<CameraTargetSetup>());
        }
        public void SetCarCamera(CameraTargetSetup cameraSetup)
        {
            isFreeRoamCamera = false;

            playerCameraController.enabled = false;

            GetComponent<CameraMonitor>().enabled = false;
            GetComponent<CameraZoomHandler>().enabled = false;
            GetComponent<CameraHandler>().enabled = false;

            isSwitchingInProcess = true;
            // The target and its config are applied before enabling, so the controller's first
            // active frame already follows the new car.
            carCameraController.target = cameraSetup.transform;
            carCameraController.SetTargetConfig(cameraSetup);
            carCameraController.enabled = true;
            Debug.LogError("Set Car Camera");
        }

        private void ForceMouseOrbit()
        {
            carCameraController.EnableCameraMode("Mouse Orbit");
        }
        private void ForceDriftPro()
        {
            carCameraController.EnableCameraMode("Drift Pro");
        }

        /// <summary>
        /// isWalkCamera is not read here. The car controller is switched off before the player set
        /// is enabled, so only one side drives the camera.
        /// </summary>
        public void SetPlayerCamera(bool isWalkCamera = true)
        {
            carCameraController.enabled = false;

            isFreeRoamCamera = true;
            isSwitchingInProcess = true;

            playerCameraController.enabled = true;

            GetComponent<CameraMonitor>().enabled = true;
            GetComponent<CameraZoomHandler>().enabled = true;
            GetComponent<CameraHandler>().enabled = true;
        }

        /// <summary>
        /// state false turns off whichever side is active and marks a switch as pending. state true
        /// turns back on the side chosen by isFreeRoamCamera, and the other side is always kept
        /// off.
        /// </summary>
        public void ToggleAllCameras(bool state)
        {
            if (isFreeRoamCamera)
            {
                carCameraController.enabled = false;

                playerCameraController.enabled = state;

                GetComponent<CameraMonitor>().enabled = state;
                GetComponent<CameraZoomHandler>().enabled = state;
                GetComponent<CameraHandler>().enabled = state;
            }
            else
            {
                carCameraController.enabled = state;

                playerCameraController.enabled = false;

                GetComponent<CameraMonitor>().enabled = false;
                GetComponent<CameraZoomHandler>().enabled = false;
                GetComponent<CameraHandler>().enabled = false;
            }
            // Example: ToggleAllCameras(false) sets this to true, which stops StickCameraToPlayer
            // until a later call passes true.
            isSwitchingInProcess = !state;
        }
        private void StickCameraToPlayer()
        {
        }

        private IEnumerator WaitAndConnectCameraToPlayer(bool isWalkCamera)
        {
            playerCameraController.enabled = true;

            GetComponent<CameraMonitor>().enabled = true;
            GetComponent<CameraZoomHandler>().enabled = true;
            GetComponent<CameraHandler>().enabled = true;

            // The loop lasts about switchDamping seconds. With 0.5, the rate is 2, so i reaches 1
            // after roughly half a second of frames.
            float rate = 1f / switchDamping;
            float i = 0f;
            Vector3 initPos = attachedCamera.position;
            Quaternion initRot = attachedCamera.rotation;

            while (i < 1)
            {
                i += rate * Time.deltaTime;

                // yield return 0 resumes on the next frame.
                yield return 0;
            }

            isSwitchingInProcess = false;
        }

        private IEnumerator WaitAndConnectCameraToCar(CarPropertyAssigner assigner)
        {
            float rate = 1f / switchDamping;
            float i = 0f;
            Vector3 initPos = attachedCamera.position;
            Quaternion initRot = attachedCamera.rotation;

            while (i < 1) 
            {
                i += rate * Time.deltaTime;

                // The camera blends from the pose captured at the start toward its current pose,
                // weighted by cameraMoveCurve at i.
                attachedCamera.position = Vector3.Lerp(initPos, attachedCamera.position, cameraMoveCurve.Evaluate(i));
                attachedCamera.rotation = Quaternion.Lerp(initRot, attachedCamera.rotation, cameraMoveCurve.Evaluate(i));

                yield return 0;
            }

            isSwitchingInProcess = false;

            // The car controller is enabled only after the blend loop ends, then given the car's
            // target config.
            carCameraController.enabled = true;
            carCameraController.SetTargetConfig(assigner.GetComponent<CameraTargetSetup>());
        }
    }
}
