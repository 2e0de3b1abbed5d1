/*
 * Turns single-finger touch drags into a damped orbit of this object and places the view camera on
 * a child target each frame. Update reads input through a MobileInputModule created in the
 * parameterless Initialize, which sets orbitSpeed and a unit orbit direction. SmoothCameraOrbit
 * then decays that speed, clamps the pitch between 0 and clampAngle, and uses the pitch fraction
 * to slide targetVector along local z and tilt it through rotationCurve. The camera copies
 * targetVector's world pose at the end of every call, and OnEnable and OnDisable swap its near
 * clip plane between 0.15 and the value saved by Initialize(Camera).
 */
using UnityEngine;
using System.Collections;

public partial class HangoutCamera : MonoBehaviour
{
    public float orbitDamping;
	/// <summary>
	/// Upper pitch limit in degrees and the divisor that maps pitch to a 0–1 fraction, so it must
	/// be nonzero.
	/// </summary>
	public float clampAngle;
	public float zoomIntensity;
	/// <summary>
	/// Target local z is zDefault at zero pitch and zDefault + zDisplace at clampAngle.
	/// </summary>
	public float zDefault;
	public float zDisplace;
	public float upLookRotation;
	public Transform targetVector;
	public AnimationCurve rotationCurve;

	internal IUSerInput userInput;
	internal float orbitSpeed;
	internal float pinchSpeed;
	internal Transform thisTransform;
    internal Rigidbody thisRigidBody;
   
    internal float targetZoomFactor;
    public Camera viewCamera;
    /// <summary>
    /// Near clip plane saved by Initialize(Camera) and restored in OnDisable.
    /// </summary>
    float defaulNearClipPlain;
    /// <summary>
    /// The orbit velocity holds a unit direction (x pitch, y yaw) that is scaled by orbitSpeed each
    /// frame.
    /// </summary>
    Vector3 cameraOrbitAngularVelocity, targetRotation, targetFocusPoint;
	
    void Awake()
    {
		Initialize ();
	}

	void Start()
    {
		targetRotation = targetVector.localEulerAngles;
    }

	void Update()
    {
		// Input runs first so a speed set this frame is decayed and applied in the same Update.
		ProcessUserInput ();
		SmoothCameraOrbit ();
    }

    private void OnEnable()
    {
        viewCamera.nearClipPlane = .15f;
    }

    private void OnDisable()
    {
        viewCamera.nearClipPlane = defaulNearClipPlain;
    }

    public void Initialize(Camera camera)
    {
        viewCamera = camera;
        defaulNearClipPlain = viewCamera.nearClipPlane;
    }
	public void SetCameraEnabled(bool state, bool isImmidiate = false)
    {
		// Deferred changes wait two seconds in a coroutine; repeated calls start separate
		// coroutines, so the last one to finish decides the state.
		if (!isImmidiate) 
            StartCoroutine (WaitAndChangeState (state));
		else 
            enabled = state;
	}

	public void ProcessUserInput()
    {
        // Two-finger gestures never orbit; with no new input, the previous velocity keeps
        // decaying.
        if (userInput.UserInteraction() && !userInput.IsPinching())
        {
            ProcessMouseOrbit();
            
        }
    }

	public void ProcessMouseOrbit ()
    {
		Vector3 slideDirection = userInput.GetSlideDirection ();
        
		// A slide of (3,4) gives speed 5 and direction (0.6,0.8).
		float speed = slideDirection.magnitude;

        slideDirection = slideDirection.normalized;
		
		orbitSpeed = speed;
		// Horizontal slide drives yaw with its sign flipped, and vertical slide drives pitch; the
		// example gives yaw -0.6 and pitch 0.8 per unit of speed.
		cameraOrbitAngularVelocity.y = -slideDirection.x;
		cameraOrbitAngularVelocity.x = slideDirection.y;
	}
	
	public void SmoothCameraOrbit ()
    {
		// SmoothStep clamps t to 1. At 60 fps with damping 10, t ≈ 0.167 eases to about 0.074, so
		// a speed of 5 drops to about 4.63 that frame.
		orbitSpeed = Mathf.SmoothStep (orbitSpeed, 0, Time.deltaTime * orbitDamping);

		targetRotation = thisTransform.localEulerAngles + cameraOrbitAngularVelocity * orbitSpeed;

        // localEulerAngles reports 0–360, so a pitch that wraps below zero reads near 360 and is
        // clamped to clampAngle.
        targetRotation.x = Mathf.Clamp (targetRotation.x,0, clampAngle);

        // With clampAngle 80, pitch 40, zDisplace -50 and zDefault -15, the target z eases toward
        // 0.5 × -50 - 15 = -40.
        targetVector.transform.localPosition = Vector3.Lerp(targetVector.transform.localPosition, new Vector3(0, 0, (targetRotation.x / clampAngle) * zDisplace + zDefault),Time.deltaTime * orbitDamping);

        targetVector.transform.localRotation = Quaternion.Lerp(targetVector.transform.localRotation, Quaternion.Euler(new Vector3((1 - rotationCurve.Evaluate(targetRotation.x / clampAngle)) * upLookRotation,0,0)),Time.deltaTime * orbitDamping);

        // Pitch eases eight times faster than yaw and roll, which use deltaTime alone.
        thisTransform.localEulerAngles = new Vector3 (
			Mathf.Lerp (thisTransform.localEulerAngles.x, targetRotation.x,Time.deltaTime * 8),
			Mathf.Lerp (thisTransform.localEulerAngles.y, targetRotation.y, Time.deltaTime),
			Mathf.Lerp (thisTransform.localEulerAngles.z, targetRotation.z, Time.deltaTime));
        
        viewCamera.transform.position = targetVector.position;
        viewCamera.transform.rotation = targetVector.rotation;
	}

    /// <summary>
    /// Runs only while pinchSpeed is positive. It turns the camera toward targetFocusPoint and
    /// shifts fieldOfView by targetZoomFactor × zoomIntensity, clamped to 20–100, while pinchSpeed
    /// decays toward zero.
    /// </summary>
    public void ProcessPinching()
    {
        if (pinchSpeed > 0)
        {
            viewCamera.transform.rotation = Quaternion.Lerp(viewCamera.transform.rotation, Quaternion.LookRotation(targetFocusPoint - viewCamera.transform.position), Time.deltaTime * pinchSpeed * .5f);
            pinchSpeed = Mathf.Lerp(pinchSpeed, 0, Time.deltaTime * orbitDamping);
            viewCamera.fieldOfView = Mathf.Clamp(Mathf.Lerp(viewCamera.fieldOfView, viewCamera.fieldOfView + targetZoomFactor * zoomIntensity, Time.deltaTime * pinchSpeed),20, 100);
        }
    }

    void Initialize()
    {
        // Starts with a pitch-only motion at speed 5, which then decays.
        cameraOrbitAngularVelocity = new Vector3 (2f, 0, 0);
		orbitSpeed = 5;
        targetRotation = targetVector.localEulerAngles;
        thisTransform = transform;
        pinchSpeed = 0;
        userInput = new MobileInputModule ();
	}

	IEnumerator WaitAndChangeState(bool state)
    {
		// WaitForSeconds uses scaled time, so a timeScale of 0 holds the change back.
		yield return new WaitForSeconds (2);
		enabled = state;
	}
}
