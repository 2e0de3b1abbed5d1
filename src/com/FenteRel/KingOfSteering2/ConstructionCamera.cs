/*
 * Drives a construction-mode camera rig. This transform pans, rises and orbits, while the child
 * viewCamera sits zoomDepth units behind it and zooms by changing its field of view. isInProcess,
 * set by the scripted move coroutines, freezes manual orbit in Update. Orbit input is read only
 * while rotation is enabled, which the pointer-driven enabler toggles. Enabling the component
 * snaps the child back to the rig and animates it in from the gameplay camera held by GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.FenteRel.KingOfSteering2
{
    // Hangout Camera Scripts

    public partial class ConstructionCamera : MonoBehaviour
    {
        #region public_var
        /// <summary>
        /// This one value decays both the orbit speed and the pinch speed.
        /// </summary>
        public float orbitDamping;
        public float rotationDamping;

        public float movementSpeed;
        public float movementDamp;

        public float zoomIntensity;

        public Camera viewCamera;
        public UIMotionTween movementJoyStick;

        public AnimationCurve movementCurve;

        /// <summary>
        /// cameraZoomRange clamps the field of view, and zoomDisplaceRange bounds how far back the
        /// child camera sits when focusing a building.
        /// </summary>
        public MinMaxRange cameraZoomRange;
        public MinMaxRange zoomDisplaceRange;
        /// <summary>
        /// MoveCamera clamps x and z to these bounds, while MaintainCameraHeight and
        /// MoveToSpecificPosition clamp y.
        /// </summary>
        public Vector3 minPositionClampValue;
        public Vector3 maxPositionClampValue;
        #endregion

        #region private_var
        internal IUSerInput userInput;
        internal float orbitSpeed;
        internal float pinchSpeed;
        internal Transform thisTransform;
        internal Rigidbody thisRigidBody;
        internal float targetZoomFactor;
        private float defaulNearClipPlain;
        private bool isEnableMovement = true;
        private bool isEnableRotation;
        private float zoomDepth;
        private bool isInProcess;
        private float tempStoreZoomFactor;
        private Vector3 cameraOrbitAngularVelocity, targetRotation;
        #endregion

        #region MonoBehaviour_Funcs
        private void Awake()
        {
            Initialize();
        }

        private void Update()
        {
            if (!isInProcess)
            {
                if (isEnableRotation)
                {
                    ProcessUserInput();
                }
                SmoothCameraOrbit();
            }
        }
        /// <summary>
        /// Unity runs Awake before OnEnable on the same object, so thisTransform is already set
        /// when this runs.
        /// </summary>
        private void OnEnable()
        {
            ResetCameraToConstruction();
            StartCoroutine(AnimateCameraFromPlayerToView());
        }
        #endregion

        #region Custom_Methods
        public void MoveToSpecificBuildingForModify(Vector3 buildingPosition, bool wantOrbit = true)
        {
            StartCoroutine(MoveToSpecificPosition(buildingPosition));
            if (wantOrbit)
            {
                // Example: with a zoom range of 20 to 80 and a field of view of 60, the fraction
                // is 0.5, so zoomDepth lands halfway through zoomDisplaceRange.
                zoomDepth = Mathf.Lerp(zoomDisplaceRange.min, zoomDisplaceRange.max, GetTimeLapseByFieldOfView());
            }
            else
            {
                zoomDepth = 0f;
            }
            // SetMovementEnabled also clears isInProcess, which the move coroutine has just set,
            // so Update keeps smoothing the orbit while the rig slides.
            SetMovementEnabled(false);
        }

        public void ResetCameraToConstruction()
        {
            zoomDepth = 0f;
            viewCamera.transform.localPosition = Vector3.zero;
            SetMovementEnabled(true);
        }

        /// <summary>
        /// callBackAction is invoked after the return animation, so it must not be null.
        /// </summary>
        public void BackCameraToGameplay(System.Action callBackAction)
        {
            StartCoroutine(MoveBackToGameplay(callBackAction));
        }

        public void SetRotationEnabled(bool state)
        {
            isEnableRotation = state;
        }

        public void SetMovementEnabled(bool state)
        {
            if (state)
            {
                movementJoyStick.AnimatePanelIn();
            }
            else
            {
                movementJoyStick.AnimatePanelOut();
            }
            isEnableMovement = state;
            // Clearing this hands control back to Update, even if a move coroutine is still
            // running.
            isInProcess = false;
        }

        public void SetCameraEnabled(bool state, bool isImmidiate = false)
        {
            if (!isImmidiate)
            {
                // The non-immediate path applies the new state after a fixed 2-second delay.
                StartCoroutine(WaitAndChangeState(state));
            }
            else
            {
                enabled = state;
            }
        }

        public void MoveCamera(Vector2 axis)
        {
            if (isEnableMovement)
            {
                // Joystick x/y map to the horizontal plane and are rotated by the rig, so
                // "forward" follows the view. y is zeroed so pitch cannot lift the rig.
                Vector3 vel = new Vector3(axis.x, 0f, axis.y);
                vel = thisTransform.TransformDirection(vel) * movementSpeed;
                vel.y = 0;
                vel = thisTransform.position + vel;
                vel.x = Mathf.Clamp(vel.x, minPositionClampValue.x, maxPositionClampValue.x);
                vel.z = Mathf.Clamp(vel.z, minPositionClampValue.z, maxPositionClampValue.z);
                // The rig eases toward the clamped goal by deltaTime × movementDamp each frame.
                // For example, at 60 fps with a damp of 6, it covers about 10% of the gap per
                // frame.
                thisTransform.position = Vector3.Lerp(thisTransform.position, vel, Time.deltaTime * movementDamp);
            }
        }

        public void MaintainCameraHeight(int direction)
        {
            // direction is multiplied directly, so +1 raises, -1 lowers, and 0 only pulls an
            // out-of-range height back inside the y clamp.
            Vector3 vel = thisTransform.position + Vector3.up * direction * movementSpeed;
            vel.y = Mathf.Clamp(vel.y, minPositionClampValue.y, maxPositionClampValue.y);
            thisTransform.position = Vector3.Lerp(thisTransform.position, vel, Time.deltaTime * movementDamp);
        }

        public void ProcessUserInput()
        {
            if (userInput.UserInteraction())
            {
                if (!userInput.IsPinching())
                {
                    ProcessMouseOrbit();
                }
                else
                {
                    SetZoomFactors();
                }
            }
            // This runs even without input, so an earlier scroll keeps easing the zoom to a stop.
            ProcessPinching();
        }

        public void ProcessMouseOrbit()
        {
            // The slide magnitude becomes the orbit speed, and its unit direction sets the axes:
            // horizontal slide yaws (sign flipped) and vertical slide pitches.
            Vector3 GainVector3 = userInput.GetSlideDirection();
            float magnitude = GainVector3.magnitude;
            GainVector3 = GainVector3.normalized;
            orbitSpeed = magnitude;
            cameraOrbitAngularVelocity.y = -GainVector3.x;
            cameraOrbitAngularVelocity.x = GainVector3.y;
        }

        public void SmoothCameraOrbit()
        {
            // The speed decays toward zero each frame, so an orbit coasts after the drag stops.
            orbitSpeed = Mathf.SmoothStep(orbitSpeed, 0f, Time.deltaTime * orbitDamping);
            targetRotation = thisTransform.localEulerAngles + (cameraOrbitAngularVelocity * orbitSpeed);
            // Pitch is held between 10 and 70 degrees so the view stays above the horizon and
            // short of straight down.
            targetRotation.x = Mathf.Clamp(targetRotation.x, 10f, 70f);
            // These blend factors are per frame, not time-scaled. Yaw and roll follow at a fifth
            // of the pitch rate.
            thisTransform.localEulerAngles = new Vector3(
            Mathf.Lerp((thisTransform.localEulerAngles.x), targetRotation.x, rotationDamping),
            Mathf.Lerp((thisTransform.localEulerAngles.y), targetRotation.y, rotationDamping * 0.2f),
            Mathf.Lerp((thisTransform.localEulerAngles.z), targetRotation.z, rotationDamping * 0.2f));

            // The child camera is pulled back along the rig's local -Z by zoomDepth, easing into
            // place.
            viewCamera.transform.localPosition = Vector3.Lerp(viewCamera.transform.localPosition, Vector3.back * zoomDepth, Time.deltaTime * movementDamp);
        }

        public void ProcessPinching()
        {
            if (pinchSpeed > 0f)
            {
                // Unscaled time keeps zooming responsive even when Time.timeScale is 0.
                targetZoomFactor = Mathf.Lerp(targetZoomFactor, tempStoreZoomFactor, Time.unscaledDeltaTime * 5f);
                pinchSpeed = Mathf.Lerp(pinchSpeed, 0f, Time.unscaledDeltaTime * orbitDamping);
                // The field of view moves by targetZoomFactor × zoomIntensity, at a rate set by
                // the decaying pinchSpeed, and is then clamped to cameraZoomRange.
                viewCamera.fieldOfView = Mathf.Clamp(Mathf.Lerp(viewCamera.fieldOfView, viewCamera.fieldOfView + (targetZoomFactor * zoomIntensity), Time.unscaledDeltaTime * pinchSpeed), cameraZoomRange.min, cameraZoomRange.max);
            }
        }
        #endregion

        #region Utility_Methods
        private void Initialize()
        {
            thisTransform = transform;
            pinchSpeed = 0f;
            zoomDepth = 0f;
            userInput = new MobileInputModule();
            // This overrides any zoomIntensity set in the inspector.
            zoomIntensity = 5f;
        }

        private void SetZoomFactors()
        {
            tempStoreZoomFactor = userInput.GetPinchFactor();
            // The signed factor sets the zoom direction, and its absolute value sets the starting
            // speed that ProcessPinching then decays.
            pinchSpeed = Mathf.Abs(tempStoreZoomFactor);
        }

        private float GetTimeLapseByFieldOfView()
        {
            // The offset from min is divided by max. For example, a field of view of 60 with a
            // range of 20 to 80 gives 40 / 80 = 0.5.
            return (viewCamera.fieldOfView - cameraZoomRange.min) / cameraZoomRange.max;
        }
        #endregion

        #region CoRoutine_Methods
        private IEnumerator WaitAndChangeState(bool state)
        {
            yield return new WaitForSeconds(2f);
            enabled = state;
        }

        private IEnumerator MoveToSpecificPosition(Vector3 pos)
        {
            isInProcess = true;

            // A rate of 2 makes the move take about half a second. Only the target height is
            // clamped.
            float rate = 2f;
            float i = 0f;
            Vector3 initPos = thisTransform.position;

            pos.y = Mathf.Clamp(pos.y, minPositionClampValue.y, maxPositionClampValue.y);

            while (i < 1)
            {
                i += rate * Time.deltaTime;
                thisTransform.position = Vector3.Lerp(initPos, pos, movementCurve.Evaluate(i));
                yield return 0;
            }

            isInProcess = false;
        }

        private IEnumerator AnimateCameraFromPlayerToView()
        {
            isInProcess = true;

            float rate = 1f / 1.5f;
            float i = 0f;
            Transform tempViewCamera = viewCamera.transform;

            // The rig is placed one unit above the gameplay camera and keeps only its yaw, so
            // orbit pitch starts from level.
            thisTransform.position = GameManager.Instance.raccCamera.transform.position + Vector3.up;
            Vector3 racCameraEulerAngles = GameManager.Instance.raccCamera.transform.eulerAngles;
            thisTransform.rotation = Quaternion.Euler(new Vector3(0f, racCameraEulerAngles.y, 0f));

            // The child starts at the gameplay camera's pose expressed in rig space, so the view
            // does not jump, then eases to the rig origin over about 1.5 seconds.
            Vector3 newInitPos = thisTransform.InverseTransformPoint(GameManager.Instance.raccCamera.transform.position);
            Quaternion newInitRot = Quaternion.Inverse(thisTransform.rotation) * GameManager.Instance.raccCamera.transform.rotation;

            while (i < 1)
            {
                i += rate * Time.deltaTime;

                tempViewCamera.localPosition = Vector3.Lerp(newInitPos, Vector3.zero, movementCurve.Evaluate(i));
                tempViewCamera.localRotation = Quaternion.Lerp(newInitRot, Quaternion.identity, movementCurve.Evaluate(i));

                yield return 0;
            }

            isInProcess = false;
        }

        private IEnumerator MoveBackToGameplay(System.Action callBackAction)
        {
            isInProcess = true;

            float rate = 1f / 1.5f;
            float i = 0f;
            Transform tempViewCamera = viewCamera.transform;
            Vector3 initPos = tempViewCamera.position;
            Quaternion initRot = tempViewCamera.rotation;

            Vector3 racCameraPos = GameManager.Instance.raccCamera.transform.position;
            Quaternion racCameraRot = GameManager.Instance.raccCamera.transform.rotation;
            while (i < 1)
            {
                i += rate * Time.deltaTime;
                // The move happens in world space toward the gameplay camera's pose captured at
                // the start. isInProcess stays set afterward, so manual orbit remains frozen.
                tempViewCamera.position = Vector3.Lerp(initPos, racCameraPos, movementCurve.Evaluate(i));
                tempViewCamera.rotation = Quaternion.Slerp(initRot, racCameraRot, movementCurve.Evaluate(i));
                yield return 0;
            }

            callBackAction();
        }
        #endregion
    }
}
