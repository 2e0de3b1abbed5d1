/*
 * Runs an orbit camera for a car showcase, with a pivot (this transform) and a child view camera.
 * Update reads touch input only while movementEnabled is true and smooths the orbit only while
 * freezeMovement is false; EnableCameraRotation and DisableCameraRotation switch both flags
 * together. A drag sets an orbit direction and speed, which SmoothCameraOrbit decays each frame
 * while clamping pitch and yaw. A pinch stores zoom factors, and ProcessPinching eases the field
 * of view toward them. All smoothing uses unscaled time, so it still runs when Time.timeScale is
 * zero. The move to the player position is the exception and uses scaled time.
 */
using com.FenteRel.KingOfSteering2;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorveVel.Templates.CarConfigurations;

public partial class ShowcaseCameraClamped : MonoBehaviour
{
    /// <summary>
    /// clampAngle is the highest pitch allowed. zDefault and zDisplace set the camera's local z
    /// distance, which changes with pitch.
    /// </summary>
    public float orbitDamping, clampAngle, zoomIntensity, zDefault, zDisplace, upLookRotation;
    public Camera viewCamera;
    public AnimationCurve rotationCurve;
    public AnimationCurve positionCurve;
    public Transform carMainViewContainer;
    public MinMaxRange cameraZoomRange;
    /// <summary>
    /// Created in Initialize from Start, so it is null before the first Start.
    /// </summary>
    internal IUSerInput userInput;
    internal float orbitSpeed; internal float pinchSpeed;
    internal Transform thisTransform;

    internal Rigidbody thisRigidBody;
    internal float targetZoomFactor;
    public float clampedYAngle = 10;
    public float displacementEventThreshhold = 10.0f;
    private bool movementEnabled;
    private bool freezeMovement = true;
    private Quaternion defaultAngles;
    private float _clampAngle = 80.0f;
    private float _zDefault, _zDisplace, _upLookRotation;
    private Quaternion initialLocalRotation;
    private float tempStoreZoomFactor;
    /// <summary>
    /// cameraOrbitAngularVelocity holds a unit drag direction; orbitSpeed supplies its magnitude.
    /// </summary>
    private Vector3 cameraOrbitAngularVelocity, targetRotation, targetFocusPoint, previousPosition;

    private void Awake()
    {
        thisTransform = this.transform;
        previousPosition = viewCamera.transform.position;
        targetRotation = this.transform.localRotation.eulerAngles;
        initialLocalRotation = transform.localRotation;
    }
    void Start()
    {
        Initialize();
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }
    // Update is called once per frame
    void Update()
    {
        // Input is read before the orbit is smoothed, so a new drag direction takes effect in the
        // same frame.
        if (movementEnabled) { ProcessUserInput(); }
        if (!freezeMovement) { SmoothCameraOrbit(); }
    }

    // Caputure User Inputs
    public void ProcessUserInput()
    {
        // When a pinch is active, the drag branch is skipped, so pinching never orbits the camera.
        // ProcessPinching still runs every frame to finish easing any earlier zoom.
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
        ProcessPinching();
    }
    public void ProcessMouseOrbit()
    {
        // The drag vector is split into speed (its length) and a unit direction, so a faster swipe
        // gives a larger orbitSpeed.
        var inputDir = userInput.GetSlideDirection();
        float dragSpeed = inputDir.magnitude;
        inputDir = inputDir.normalized;
        orbitSpeed = dragSpeed;
        // Horizontal drag turns yaw with its sign flipped, and vertical drag turns pitch.
        cameraOrbitAngularVelocity.y = -inputDir.x;
        cameraOrbitAngularVelocity.x = inputDir.y;
    }

    public void SmoothCameraOrbit()
    {
        // SmoothStep moves orbitSpeed toward 0 with t = unscaledDeltaTime × orbitDamping, so the
        // orbit coasts to a stop after the finger lifts.
        orbitSpeed = Mathf.SmoothStep(orbitSpeed, 0, Time.unscaledDeltaTime * orbitDamping);
        targetRotation = thisTransform.localEulerAngles + cameraOrbitAngularVelocity * orbitSpeed;
        // Pitch is held in [0, clampAngle] and yaw in [0, clampedYAngle].
        targetRotation.x = Mathf.Clamp(targetRotation.x, 0, clampAngle);
        targetRotation.y = Mathf.Clamp(targetRotation.y, 0, clampedYAngle);
        // The camera eases toward local z = (pitch / clampAngle) × zDisplace + zDefault. For
        // example, with clampAngle 60, pitch 30, zDisplace -2 and zDefault -5, it eases toward z =
        // -6.
        viewCamera.transform.position = Vector3.Lerp(viewCamera.transform.position, transform.TransformPoint(new Vector3(0.0f, 0.0f, (targetRotation.x / clampAngle) * zDisplace + zDefault)), Time.unscaledDeltaTime * orbitDamping);
        // LookAt runs after the move, so the camera always aims at the pivot from its new
        // position.
        viewCamera.transform.LookAt(thisTransform.position);

        float yRotLerp = Mathf.Lerp(thisTransform.localEulerAngles.y, targetRotation.y, Time.unscaledDeltaTime);
        // Pitch eases 8 times faster than yaw and roll, which use plain unscaledDeltaTime.
        thisTransform.localEulerAngles = new Vector3(Mathf.Lerp(thisTransform.localEulerAngles.x, targetRotation.x, Time.unscaledDeltaTime * 8.0f), yRotLerp, Mathf.Lerp(thisTransform.localEulerAngles.z, targetRotation.z, Time.unscaledDeltaTime));
    }

    public void ProcessPinching()
    {
        // pinchSpeed is the absolute pinch factor, so a pinch in either direction activates
        // zooming here.
        if (pinchSpeed > 0.0f)
        {
            // The zoom factor eases toward the latest pinch factor at 5 × unscaledDeltaTime, while
            // pinchSpeed decays with orbitDamping.
            targetZoomFactor = Mathf.Lerp(targetZoomFactor, tempStoreZoomFactor, Time.unscaledDeltaTime * 5f);
            pinchSpeed = Mathf.Lerp(pinchSpeed, 0.0f, Time.unscaledDeltaTime * orbitDamping);
            // The field of view moves by targetZoomFactor × zoomIntensity, scaled by pinchSpeed,
            // and is clamped to cameraZoomRange.
            viewCamera.fieldOfView = Mathf.Clamp(Mathf.Lerp(viewCamera.fieldOfView, viewCamera.fieldOfView + (targetZoomFactor * zoomIntensity), Time.unscaledDeltaTime * pinchSpeed), cameraZoomRange.min, cameraZoomRange.max);
        }
    }
    private void SetZoomFactors()
    {
        targetFocusPoint = userInput.GetTargetZoomPosition();
        tempStoreZoomFactor = userInput.GetPinchFactor();
        // The sign of the pinch stays in tempStoreZoomFactor. pinchSpeed keeps only its size.
        pinchSpeed = Mathf.Abs(userInput.GetPinchFactor());
    }

    public void EnableCameraRotation()
    {
        movementEnabled = true;
        freezeMovement = false;
        // Slides the pivot toward the garage character while orbiting is enabled.
        StartCoroutine(MoveToPlayerPosition());
    }

    public void DisableCameraRotation()
    {
        movementEnabled = false;
        freezeMovement = true;
    }

    private void Initialize()
    {
        cameraOrbitAngularVelocity = Vector3.zero;
        orbitSpeed = 0.0f;
        thisTransform = transform;

        pinchSpeed = 0.0f;
        // This must run before any ProcessUserInput call, because ProcessUserInput reads userInput
        // without a null check.
        userInput = new MobileInputModule();

        _clampAngle = clampAngle;
        _upLookRotation = upLookRotation;
        _zDefault = zDefault;
        _zDisplace = zDisplace;
    }

    /// <summary>
    /// interpValue grows by 4 × deltaTime per frame, so the slide takes about 0.25 s of scaled
    /// time. Vector3.Lerp clamps t, so the last frame lands exactly on finalPosition.
    /// </summary>
    IEnumerator MoveToPlayerPosition()
    {
        float lerpSpeed = 4.0f;
        float interpValue = 0;
        Vector3 initialPosition = transform.position;
        // Requires GarageCharacter.Instance to exist when rotation is enabled.
        Vector3 finalPosition = GarageCharacter.Instance.transform.position;
        finalPosition.y = transform.position.y;//Only worry about x,z axes

        while (interpValue < 1)
        {
            interpValue += lerpSpeed * Time.deltaTime;
            transform.position = Vector3.Lerp(initialPosition, finalPosition, interpValue);

            yield return null;
        }
    }

}
