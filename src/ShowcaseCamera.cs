/*
 * Drives a showcase camera rig: this component's transform is an orbit pivot, and a child camera
 * moves along the pivot's local z axis and tilts on its own local x axis. Each frame, Update turns
 * slide and pinch input into a decaying orbit speed and a field-of-view change. SmoothCameraOrbit
 * then eases the pivot and camera toward a rotation clamped by pitch, with camera distance and
 * tilt derived from that pitch. The public Set methods set two flags, movementEnabled and
 * freezeMovement, that suspend input and orbit, then start coroutines that animate to fixed views.
 * Only AnimateToDefaultSettings sets both flags back, so callers must go through
 * SetMotionEnabled(true) to resume orbiting after a fixed view.
 */
using System.Collections;
using FenteRel;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.Serialization;
using com.FenteRel.KingOfSteering2;

public partial class ShowcaseCamera : MonoBehaviour {
    public delegate void OnShowcaseCameraDisplace();
    /// <summary>
    /// Static event, so subscribers hear every instance; raised from SmoothCameraOrbit when the
    /// camera's world position has moved farther than displacementEventThreshhold since the last
    /// raise.
    /// </summary>
    public static event OnShowcaseCameraDisplace onShowcaseCameraDisplace;
    public float displacementEventThreshhold=10;
    void RaiseOnShowcaseCameraMoved() {
        if (onShowcaseCameraDisplace != null)
            onShowcaseCameraDisplace();
    }

    /*
     * DYNAMIC MOVEMENT VARIABLES
     */
    public float orbitDamping;
    /// <summary>
    /// Upper pitch limit in degrees; pitch divided by this gives the 0..1 factor that drives camera
    /// distance and tilt.
    /// </summary>
    public float clampAngle;
    public float zoomIntensity;
    /// <summary>
    /// Camera local z at zero pitch; zDisplace is added in proportion to pitch, so at clampAngle
    /// the camera sits at zDefault + zDisplace.
    /// </summary>
    public float zDefault;
    public float zDisplace;
    public float upLookRotation;
    public Camera viewCamera;
    /// <summary>
    /// rotationCurve shapes the camera tilt and some pivot rotations; positionCurve shapes most
    /// eased moves in the coroutines.
    /// </summary>
    public AnimationCurve rotationCurve;
    public AnimationCurve positionCurve;
    /// <summary>
    /// movementEnabled gates reading input, freezeMovement gates the orbit smoothing; fixed views
    /// clear the first and set the second.
    /// </summary>
    bool movementEnabled = true;
    [FormerlySerializedAs("RangeToZoom")] public Transform carMainViewContainer;
    public MinMaxRange cameraZoomRange;
    internal IUSerInput userInput;
    /// <summary>
    /// Set from the slide magnitude and decayed every frame, so the orbit coasts to a stop after
    /// release.
    /// </summary>
    internal float orbitSpeed;
    float _clampAngle = 80.0f;
    internal float pinchSpeed;
    internal Transform thisTransform;
    internal Rigidbody thisRigidBody;
    /// <summary>
    /// Eases toward tempStoreZoomFactor while pinchSpeed is positive; its sign decides whether the
    /// field of view widens or narrows.
    /// </summary>
    internal float targetZoomFactor;

    bool freezeMovement;

    /// <summary>
    /// Pivot rotation captured before a fixed view starts, used as the return target of
    /// AnimateToDefaultSettings.
    /// </summary>
    Quaternion defaultAngles;
    /// <summary>
    /// Snapshots of the serialized orbit settings taken in Initialize, restored by
    /// AnimateToOuterLookView after the interior view zeroes them.
    /// </summary>
    float _zDefault, _zDisplace, _upLookRotation;
    float tempStoreZoomFactor;
    /// <summary>
    /// Pivot rotation to return to from the interior view; AnimateToInteriorView overwrites it with
    /// the rotation held when it starts.
    /// </summary>
    private Quaternion initialLocalRotation;
    /// <summary>
    /// Tracks only the interior/outer transition, so starting one stops the other instead of
    /// letting both write the pivot transform.
    /// </summary>
    private Coroutine viewTransitionRoutine;
    private Vector3 cameraOrbitAngularVelocity, targetRotation, targetFocusPoint, previousPosition;

    void Awake() {
        thisTransform = transform;
        previousPosition = viewCamera.transform.position;
        targetRotation = transform.localRotation.eulerAngles;
        initialLocalRotation = transform.localRotation;
    }

    void Start() {
        Initialize();
    }

    private void OnEnable() {
        UIManager.onCarChanged += UIManager_onCarChanged;
    }
    private void OnDisable() {
        UIManager.onCarChanged -= UIManager_onCarChanged;
    }
    void Update() {
        if (movementEnabled)
            ProcessUserInput();
        if (!freezeMovement)
            SmoothCameraOrbit();
    }
    /// <summary>
    /// Pinching and sliding are exclusive within a frame, but ProcessPinching runs even without
    /// interaction so a zoom keeps easing out after the fingers lift.
    /// </summary>
    public void ProcessUserInput() {
        //Check for any interaction such as slide and pinch
        if (userInput.UserInteraction()) {
            if (!userInput.IsPinching()) {
                //perfrom orbit
                ProcessMouseOrbit();
            }
            else {
                //disable orbit, only pinch.
                SetZoomFactors();
            }
        }
        //Perform only pinch
        ProcessPinching();
    }
    /// <summary>
    /// Splits the slide into direction and speed: a slide of (3,4) gives orbitSpeed 5 and angular
    /// velocity (0.8, -0.6, 0), so a horizontal slide yaws the pivot the opposite way and a
    /// vertical slide pitches it.
    /// </summary>
    public void ProcessMouseOrbit() {
        Vector3 SlideDelta;

        SlideDelta = userInput.GetSlideDirection();

        float magnitude = SlideDelta.magnitude;
        SlideDelta = SlideDelta.normalized;

        orbitSpeed = magnitude;

        cameraOrbitAngularVelocity.y = -SlideDelta.x;
        cameraOrbitAngularVelocity.x = SlideDelta.y;
    }
    public void SmoothCameraOrbit() {

        // Decays orbitSpeed toward zero; a higher orbitDamping makes the coast shorter.
        orbitSpeed = Mathf.SmoothStep(orbitSpeed, 0, Time.unscaledDeltaTime * orbitDamping);
        targetRotation = thisTransform.localEulerAngles + (cameraOrbitAngularVelocity * orbitSpeed);
        // Only pitch is clamped; yaw is left free for full turns around the car.
        targetRotation.x = Mathf.Clamp(targetRotation.x, 0, clampAngle);
        // Camera distance follows pitch: with clampAngle 80, pitch 40, zDisplace -2 and zDefault
        // -6 the target local z is 0.5 * -2 + -6 = -7.
        viewCamera.transform.localPosition =
            Vector3.Lerp(viewCamera.transform.localPosition, 
                                                        new Vector3(0, 0,
                                                        ((targetRotation.x / clampAngle) * zDisplace) + zDefault),
                                                        Time.unscaledDeltaTime * orbitDamping);
        // Tilt is (1 - rotationCurve(pitch factor)) * upLookRotation, so the camera tilts most
        // when the pivot is level and the curve value is low.
        viewCamera.transform.localRotation =
            Quaternion.Lerp(viewCamera.transform.localRotation,
                            Quaternion.Euler(
                                            new Vector3(
                                                (1 - rotationCurve.Evaluate(targetRotation.x / clampAngle)) * upLookRotation, 0, 0)
                                            ),
                            Time.unscaledDeltaTime * orbitDamping);
        // Pitch eases with factor 8 against 1 for yaw and roll, so vertical motion settles faster
        // than horizontal.
        thisTransform.localEulerAngles = new Vector3(Mathf.Lerp(thisTransform.localEulerAngles.x,
                                                                targetRotation.x,
                                                                Time.unscaledDeltaTime * 8.0f),
                                                     Mathf.Lerp(thisTransform.localEulerAngles.y,
                                                                targetRotation.y,
                                                                Time.unscaledDeltaTime),
                                                     Mathf.Lerp(thisTransform.localEulerAngles.z,
                                                                targetRotation.z,
                                                                Time.unscaledDeltaTime));
        // previousPosition moves only when the event fires, so slow drift accumulates until it
        // crosses the threshold.
        if (Vector3.Distance(viewCamera.transform.position, previousPosition) > displacementEventThreshhold) {
            RaiseOnShowcaseCameraMoved();
            previousPosition = viewCamera.transform.position;
        }
    }

    /// <summary>
    /// pinchSpeed both gates this block and scales the easing step, and it decays each frame, so
    /// the zoom slows down as it runs; the result is clamped to cameraZoomRange.
    /// </summary>
    public void ProcessPinching() {
        if (pinchSpeed > 0) {

            targetZoomFactor = Mathf.Lerp(targetZoomFactor, tempStoreZoomFactor, Time.unscaledDeltaTime * 5.0f);
            pinchSpeed = Mathf.Lerp(pinchSpeed, 0, Time.unscaledDeltaTime * orbitDamping);
            viewCamera.fieldOfView = Mathf.Clamp(
                Mathf.Lerp(
                    viewCamera.fieldOfView,
                    viewCamera.fieldOfView + (targetZoomFactor * zoomIntensity),
                    Time.unscaledDeltaTime * pinchSpeed),
                cameraZoomRange.min,
                cameraZoomRange.max);
        }
    }

    /// <summary>
    /// The absolute pinch factor becomes the easing speed, so a stronger pinch zooms faster in
    /// either direction.
    /// </summary>
    void SetZoomFactors() {
        targetFocusPoint = userInput.GetTargetZoomPosition();
        tempStoreZoomFactor = userInput.GetPinchFactor();
        pinchSpeed = Mathf.Abs(tempStoreZoomFactor);
    }
    /// <summary>
    /// Enabling while frozen plays the return animation, which restores both flags at its end; any
    /// other call changes only movementEnabled and leaves freezeMovement as it is.
    /// </summary>
    public void SetMotionEnabled(bool enable) {
        if (enable && freezeMovement) StartCoroutine(AnimateToDefaultSettings());
        else movementEnabled = enable;
    }
    public void SetCameraToSpecificView(Vector3 position, Quaternion rotation){
        movementEnabled = false;
        freezeMovement = true;
        // Stored before StopAllCoroutines so a later SetMotionEnabled(true) returns to the orbit
        // pose held now.
        defaultAngles = Quaternion.Euler(targetRotation);
        // Stops every running transition on this component, including FixTheStaticView and the
        // interior/outer routines.
        StopAllCoroutines();
        StartCoroutine(ChagneCameraToSpecificAngle(position, rotation));
    }
    public void SetCameraToMainView(bool isLocked=false) {
	    movementEnabled = false;
	    freezeMovement = true;
	    defaultAngles = Quaternion.Euler(targetRotation);
	    StopAllCoroutines();
	    // Locked mode places the look point 5 units behind the container along its forward axis,
	    // so the camera frames the car from farther away.
	    if (isLocked)
	        StartCoroutine(ChagneCameraToSpecificAngle(carMainViewContainer.position + carMainViewContainer.forward*-5, 
	            carMainViewContainer.rotation,true));
	    else StartCoroutine(ChagneCameraToSpecificAngle(carMainViewContainer.position,
		    carMainViewContainer.rotation, true));
    }
    public void SetInteriorView() {
        // Target is 0.15 below and 0.5 along world x from the character indicator's world
        // position.
        var interiorView = GarageCharacter.Instance.characterUIIndicator.transform.position;
        interiorView -= Vector3.up * 0.15f;
        interiorView.x += 0.5f;
        if (viewTransitionRoutine != null) StopCoroutine(viewTransitionRoutine);
        viewTransitionRoutine = StartCoroutine(AnimateToInteriorView(interiorView));
    }
    public void SetOuterView() {
        if (viewTransitionRoutine != null) StopCoroutine(viewTransitionRoutine);
        viewTransitionRoutine = StartCoroutine(AnimateToOuterLookView());
    }

    public void FreezeMovement(bool state) {
        freezeMovement = state;
    }
    /// <summary>
    /// Points the pivot along one of the car's own axes; an unlisted mode keeps the current
    /// rotation and turns input and orbit back on, though the camera reset still plays.
    /// </summary>
    public void SetCameraToSpecificCarSide(Transform car, PaintCameraMode view) {
        var finalRotation = thisTransform.rotation;
	    movementEnabled = false;
	    freezeMovement = true;
	    switch (view) {
	        case PaintCameraMode.Left:
	            finalRotation = Quaternion.LookRotation(car.right);
		        break;
	        case PaintCameraMode.Right:
	            finalRotation = Quaternion.LookRotation(-car.right);
		        break;
	        case PaintCameraMode.Top:
	            finalRotation = Quaternion.LookRotation(-car.up);
		        break;
	        case PaintCameraMode.Hood:
	            finalRotation = Quaternion.LookRotation(-car.forward);
		        break;
	        case PaintCameraMode.Back:
	            finalRotation = Quaternion.LookRotation(car.forward);
		        break;
	        default:
	            finalRotation = thisTransform.rotation;
	            movementEnabled = true;
	            freezeMovement = false;
	            break;
	    }
	    
	    StartCoroutine(AnimateCarSideView(finalRotation));
    }
    /// <summary>
    /// Uses fixed local Euler angles instead of the car's axes; a mode not listed leaves the
    /// rotation at zero.
    /// </summary>
    public void SetCameraToSpecificCarSideForPaint(PaintCameraMode cameraMode) {
        var rotation = Vector3.zero;
        switch (cameraMode) {
            case PaintCameraMode.Left:
                rotation = new Vector3(0, 90, 0);
                break;
            case PaintCameraMode.Right:
                rotation = new Vector3(0, 270, 0);
                break;
            case PaintCameraMode.Top:
                rotation = new Vector3(90, 90, 0);
                break;
            case PaintCameraMode.Hood:
                rotation = new Vector3(30, 180, 0);
                break;
            case PaintCameraMode.Back:
                rotation = new Vector3(15, 0, 0);
                break;
        }
        movementEnabled = false;
        freezeMovement = true;
        StartCoroutine(AnimateCarSideView(rotation));
    }

    /// <summary>
    /// Runs in Start, after the inspector values are set, so the snapshots hold the configured
    /// orbit settings; it also overrides zoomIntensity to 5.
    /// </summary>
    void Initialize() {
        cameraOrbitAngularVelocity = Vector3.zero;
        orbitSpeed = 0.0f;
        thisTransform = transform;
        pinchSpeed = 0.0f;
        userInput = new MobileInputModule();
        zoomIntensity = 5.0f;
        _clampAngle = clampAngle;
        _upLookRotation = upLookRotation;
        _zDefault = zDefault;
        _zDisplace = zDisplace;
    }

    /// <summary>
    /// Every car change sends the camera to the unlocked main view and leaves input disabled.
    /// </summary>
    private void UIManager_onCarChanged() {
        SetCameraToMainView();
    }

    /// <summary>
    /// With rate 2 the move lasts about half a second of unscaled time. The pivot turns to look
    /// from the target point toward itself, and the camera is pulled back along local z by the
    /// target's distance from the pivot.
    /// </summary>
    IEnumerator ChagneCameraToSpecificAngle(Vector3 position,Quaternion rotation,bool wantFixView=false) {
        float rate = 2.0f;
        float i = 0f;
        var fromRotation = thisTransform.rotation;
        var toRotation = Quaternion.LookRotation((thisTransform.position - position).normalized);
        var fromCamRot = viewCamera.transform.rotation;
        float distance = -Vector3.Distance(position, thisTransform.position);
        float fromZ = viewCamera.transform.localPosition.z;
        while (i < 1f) {
            i += rate*Time.unscaledDeltaTime;
            thisTransform.rotation = Quaternion.Lerp(fromRotation, toRotation, rotationCurve.Evaluate(i));
            viewCamera.transform.localPosition = new Vector3(0,0,Mathf.Lerp(fromZ, distance, positionCurve.Evaluate(i)));
            viewCamera.transform.rotation = Quaternion.Lerp(fromCamRot, rotation, positionCurve.Evaluate(i));
            // Eases from the current field of view each frame rather than a stored start, so it
            // reaches cameraZoomRange.max sooner than the curve alone suggests.
            viewCamera.fieldOfView = Mathf.Lerp(viewCamera.fieldOfView, cameraZoomRange.max, rotationCurve.Evaluate(i));
            yield return 0;
        }
        // Only main-view moves request the follow-up that pulls the camera back until the car
        // fits.
        if (wantFixView)
            StartCoroutine(FixTheStaticView());
    }
    IEnumerator AnimateToDefaultSettings() {
        float rate = 2f;
        float i = 0f;
        var fromRotation = thisTransform.localRotation;
        var toRotation = defaultAngles;
        var cameraFromRot = viewCamera.transform.localRotation;
        // The target z uses the same pitch formula as SmoothCameraOrbit, so orbiting resumes
        // without a jump in distance.
        float rotationFactor = (targetRotation.x / clampAngle) * zDisplace + zDefault;
        float distance = viewCamera.transform.localPosition.z;
        while (i <= 1) {
            i += rate * Time.unscaledDeltaTime;
            
            thisTransform.localRotation = Quaternion.Lerp(fromRotation, toRotation, rotationCurve.Evaluate(i));
            viewCamera.transform.localPosition = new Vector3(0, 0, Mathf.Lerp(distance,rotationFactor ,rotationCurve.Evaluate(i)));
            viewCamera.transform.localRotation = Quaternion.Lerp(cameraFromRot,Quaternion.identity, positionCurve.Evaluate(i));
            yield return 0;
        }
        // Clears leftover velocity and syncs targetRotation to the restored pivot before
        // unfreezing, so the orbit starts from rest.
        cameraOrbitAngularVelocity = Vector3.zero;
        targetRotation = thisTransform.localEulerAngles;
        orbitSpeed = 0.0f;
        freezeMovement = false;
        movementEnabled = true;
    }
    IEnumerator AnimateToInteriorView(Vector3 localPos) {
        // Lasts about 0.6 seconds of unscaled time.
        float rate = 1/.6f;
        float i = 0f;
        // Zeroing these makes SmoothCameraOrbit hold the camera at the pivot with no tilt while
        // inside the car.
        clampAngle = 80;
        zDefault = 0;
        zDisplace = 0;
        upLookRotation = 0;
        initialLocalRotation = thisTransform.localRotation;
        var fromPos = thisTransform.position;
        var fromRotation = thisTransform.localRotation;
        while (i <= 1) {
            i += rate * Time.unscaledDeltaTime;

            // Position uses i * 1.2, so it finishes at i of about 0.83, ahead of the rotation.
            thisTransform.position = Vector3.Lerp(fromPos, localPos, positionCurve.Evaluate(i * 1.2f));
            thisTransform.localRotation = Quaternion.Lerp(fromRotation, Quaternion.identity, positionCurve.Evaluate(i));
            yield return 0;
        }
    }
    IEnumerator AnimateToOuterLookView() {
        // Lasts about 0.3 seconds and restores the settings saved in Initialize before moving
        // back.
        float rate = 1 / 0.3f;
        float i = 0f;
        clampAngle = _clampAngle;
        zDefault  = _zDefault;
        zDisplace = _zDisplace;
        upLookRotation = _upLookRotation;
        var fromPos = thisTransform.localPosition;
        var fromRotation = thisTransform.localRotation;
        while (i <= 1) {
            i += rate * Time.unscaledDeltaTime;

            thisTransform.localPosition = Vector3.Lerp(fromPos, Vector3.zero, positionCurve.Evaluate(i));
            thisTransform.localRotation = Quaternion.Lerp(fromRotation, initialLocalRotation,positionCurve.Evaluate(i));
            yield return 0;
        }
    }
    /// <summary>
    /// While the selected car's viewer point sits above 85% of the viewport height, each frame
    /// moves the camera 0.01 back and 0.005 up along its own axes; it ends once the point is at or
    /// below that line.
    /// </summary>
    IEnumerator FixTheStaticView() {
        var upperViewPoint = UIManager.Instance.SelectedCar.carBodyUIViewer;
        while (true) { 
            if (viewCamera.WorldToViewportPoint(upperViewPoint.position).y > 0.85f) {
                viewCamera.transform.position = viewCamera.transform.position - viewCamera.transform.forward * 0.01f + viewCamera.transform.up*0.005f;
            }
            else {
                yield break;
            }

            yield return 0;
        }
    }

    /// <summary>
    /// World-space variant: both overloads take about half a second, clear the camera tilt, set the
    /// field of view to 60 and place the camera at local z = zDefault. Neither enables movement
    /// again.
    /// </summary>
    private IEnumerator AnimateCarSideView(Quaternion targetRotation) {
        float rate = 2f;
        float i = 0f;
        var fromRotationCar = thisTransform.rotation;
        float cameraFov = viewCamera.fieldOfView;
        var fromPosCamera = viewCamera.transform.localPosition;
        var fromRotCamera = viewCamera.transform.localRotation;
        while (i < 1f) {
            i += rate * Time.unscaledDeltaTime;
            thisTransform.rotation = Quaternion.Lerp(fromRotationCar, targetRotation, positionCurve.Evaluate(i));
            viewCamera.transform.localRotation = Quaternion.Lerp(fromRotCamera, Quaternion.identity, positionCurve.Evaluate(i));
            viewCamera.fieldOfView = Mathf.Lerp(cameraFov, 60f, positionCurve.Evaluate(i));
            viewCamera.transform.localPosition = Vector3.Lerp(fromPosCamera, Vector3.forward * zDefault, positionCurve.Evaluate(i));
            yield return 0;
        }
    }
    /// <summary>
    /// Local-space variant, blending the Euler angles component by component.
    /// </summary>
    private IEnumerator AnimateCarSideView(Vector3 rotation) {
        float rate = 2f;
        float i = 0f;
        var fromRotation = thisTransform.localEulerAngles;
        float cameraFov = viewCamera.fieldOfView;
        var fromPosCamera = viewCamera.transform.localPosition;
        var fromRotCamera = viewCamera.transform.localRotation;
        while (i < 1f) {
            i += rate * Time.unscaledDeltaTime;
            thisTransform.localEulerAngles = Vector3.Lerp(fromRotation, rotation, positionCurve.Evaluate(i));
            viewCamera.transform.localRotation = Quaternion.Lerp(fromRotCamera, Quaternion.identity, positionCurve.Evaluate(i));
            viewCamera.fieldOfView = Mathf.Lerp(cameraFov, 60f, positionCurve.Evaluate(i));
            viewCamera.transform.localPosition = Vector3.Lerp(fromPosCamera, Vector3.forward * zDefault, positionCurve.Evaluate(i));
            yield return 0;
        }
    }
}
