/*
 * Moves a rig to follow targetPlayer and lets touch drags orbit it, passing the resulting pitch to
 * a child cameraTarget that slides back and tilts. Each Update snaps the rig to the player plus
 * positionDisplace. It then orbits from the first touch when enabled and the joystick is idle, or
 * from the second touch while the joystick is dragged. When wantFollowRotation is set and the rig
 * has moved since LateUpdate stored its position, the rig eases toward the player's heading plus
 * defaultAngle and its roll eases toward zero. Police-chase events swap the tuning between two
 * PlayerCameraConfig sets, and player-control toggles enable or disable the script.
 */
using UnityEngine;
using TorveVel.Templates.CarConfigurations;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class PlayerCameraMotion : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; a later instance replaces an earlier one.
        /// </summary>
        public static PlayerCameraMotion Instance;
        public Transform targetPlayer;
        public float orbitDamping;
        /// <summary>
        /// Used as a fixed per-frame lerp fraction without deltaTime; 0.1 closes a tenth of the
        /// remaining gap each frame.
        /// </summary>
        public float rotationDamping;
        public float clampAngle;
        public float zDefault;
        public float zDisplace;
        public float upLookRotation;
        public Vector3 positionDisplace;
        public Vector3 defaultAngle;
        public Transform cameraTarget;
        public AnimationCurve rotationCurve;

        public PlayerCameraConfig defaultConfig;
        public PlayerCameraConfig playerChaseConfig;

        internal IUSerInput userInput;
		internal float orbitSpeed;
		internal Transform thisTransform;
		internal Rigidbody thisRigidBody;
        /// <summary>
        /// Gates only the single-touch orbit; the joystick branch in Update runs regardless of this
        /// flag.
        /// </summary>
        internal bool isEnabled;

        private bool wantFollowRotation=true;
        private Vector3 cameraOrbitAngularVelocity, targetRotation, prevCameraPos;
		
		void Start ()
        {  
            Initialize();
		}
		
		void Update ()
        {
            if (targetPlayer == null) return;
		    // Snapping happens before orbiting, so the orbit and the follow check both see this
		    // frame's position.
		    thisTransform.position = targetPlayer.position + positionDisplace;

            if (!Joystick._isDragging && isEnabled)
            {
                ProcessUserInput();
                SmoothCameraOrbit();
            }
            else if (Joystick._isDragging)
            {
                // While the joystick is dragged, the orbit reads the second touch instead of the
                // first.
                ProcessMouseOrbitSecondTouch();
                SmoothCameraOrbit();
            }


            if (wantFollowRotation)
            {
                //camera position follow rotation;
                if ((prevCameraPos - thisTransform.position).magnitude > 0)
                {

                    // The rig position is always the player position plus a fixed offset, so any
                    // change since LateUpdate means the player moved; a stationary player leaves
                    // the heading untouched.
                    Vector3 newEuler = targetPlayer.eulerAngles + defaultAngle;
                    thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.Euler(newEuler), rotationDamping);
                }

                //Keep the Z rotation 0
                Vector3 euler = thisTransform.eulerAngles;
                // Only the roll is forced to zero; pitch and yaw keep their current values.
                euler.z = 0;
                thisTransform.rotation = Quaternion.Lerp(thisTransform.rotation, Quaternion.Euler(euler), rotationDamping);
            }
        }
		
		void LateUpdate ()
        {
            // Stored after all Updates so that the next frame's comparison covers one full frame
            // of movement.
            prevCameraPos = thisTransform.position;
		}

		void Awake()
        {
            Instance = this;
            // Subscribed in Awake rather than OnEnable, so the handler still runs while the
            // component is disabled and can turn it back on.
            NetworkCharacter.togglePlayerControl += PlayerControl_togglePlayerControl;
        }

		void OnDestroy()
        {
            NetworkCharacter.togglePlayerControl -= PlayerControl_togglePlayerControl;
           Instance = null;
		}

		void OnEnable()
        {
            // GameManager may not exist yet at the first enable, in which case the inspector
            // values stay in effect.
            if(GameManager.Instance != null)
                SetCameraConfig(GameManager.Instance.isPoliceChasing ? playerChaseConfig : defaultConfig);

            GameManager.onPoliceStartedChasing += GameManager_onPoliceStartedChasing;
            GameManager.onPoliceInvaded += GameManager_onPoliceInvaded;
		}

        private void GameManager_onPoliceInvaded()
        {
            SetCameraConfig(defaultConfig);
        }

        void OnDisable()
        {
            GameManager.onPoliceStartedChasing -= GameManager_onPoliceStartedChasing;
            GameManager.onPoliceInvaded -= GameManager_onPoliceInvaded;
        }

        /// <summary>
        /// Copies five tuning values; rotationDamping, rotationCurve and the offsets are not part
        /// of a config.
        /// </summary>
        void SetCameraConfig(PlayerCameraConfig config)
        {
            upLookRotation =  config.upLookRotation;
            clampAngle = config.clampAngle;
            orbitDamping = config.orbitDamping;
            zDefault = config.zDefault;
            zDisplace = config.zDisplace;
        }


        private void GameManager_onPoliceStartedChasing()
        {
            SetCameraConfig(playerChaseConfig);
        }

        public void SetCameraEnable(bool enable, bool wantRotation = true)
        {
            isEnabled = enable;
            wantFollowRotation = wantRotation;
        }

        /// <summary>
        /// Useful while the script is disabled, because Update then does not move the rig.
        /// </summary>
        public void SetToPlayerPosition()
        {
            thisTransform.position = targetPlayer.position + positionDisplace;
        }

        
        public void ProcessUserInput()
        {
            if (userInput.UserInteraction() && !userInput.IsPinching())
            {
                ProcessMouseOrbit();
            }

        }

        public void ProcessMouseOrbit ()
        {
			Vector3 slideDirection = userInput.GetSlideDirection ();
			float speed = slideDirection.magnitude;
            slideDirection = slideDirection.normalized;
		
			orbitSpeed = speed;
			cameraOrbitAngularVelocity.y = -slideDirection.x;
			cameraOrbitAngularVelocity.x = slideDirection.y;
		}

        public void ProcessMouseOrbitSecondTouch()
        {
            // Called only to record touch start positions; its return value is ignored.
            userInput.UserInteraction();

            Vector3 slideDirection = userInput.GetSlideDirectionSecondTouch();
            float speed = slideDirection.magnitude;
            slideDirection = slideDirection.normalized;

            orbitSpeed = speed;
            cameraOrbitAngularVelocity.y = -slideDirection.x;
            cameraOrbitAngularVelocity.x = slideDirection.y;
        }

        /// <summary>
        /// Differs from HangoutCamera in using rotationDamping, a per-frame fraction, for the
        /// target's tilt and for the rig's angles, with yaw and roll easing at a fifth of the pitch
        /// rate. No camera is moved here.
        /// </summary>
        public void SmoothCameraOrbit ()
        {
            // Like HangoutCamera, this damping is scaled by frame time.
            orbitSpeed = Mathf.SmoothStep(orbitSpeed, 0, Time.deltaTime * orbitDamping);

            targetRotation = thisTransform.localEulerAngles + cameraOrbitAngularVelocity * orbitSpeed;

            // localEulerAngles is 0–360, so a pitch wrapping below zero clamps to clampAngle.
            targetRotation.x = Mathf.Clamp(targetRotation.x, 0, clampAngle);

            // With the config defaults (clampAngle 80, zDisplace -50, zDefault -15), a pitch of 20
            // gives a target z of 0.25 × -50 - 15 = -27.5.
            cameraTarget.localPosition = Vector3.Lerp(cameraTarget.localPosition, new Vector3(0, 0, (targetRotation.x / clampAngle) * zDisplace + zDefault), Time.deltaTime * orbitDamping);

            // Where rotationCurve evaluates to 0, the full upLookRotation (default -10 degrees) is
            // applied; where it evaluates to 1, there is no tilt.
            cameraTarget.localRotation = Quaternion.Lerp(cameraTarget.localRotation, Quaternion.Euler(new Vector3((1 - rotationCurve.Evaluate(targetRotation.x / clampAngle)) * upLookRotation, 0, 0)), rotationDamping);

            thisTransform.localEulerAngles = new Vector3(
                Mathf.Lerp(thisTransform.localEulerAngles.x, targetRotation.x , rotationDamping),
                Mathf.Lerp(thisTransform.localEulerAngles.y, targetRotation.y, rotationDamping*.2f),
                Mathf.Lerp(thisTransform.localEulerAngles.z, targetRotation.z, rotationDamping*.2f));
        }

        void Initialize()
        {
            // Starts at rest, unlike HangoutCamera's initial pitch motion.
            cameraOrbitAngularVelocity = Vector3.zero;
            orbitSpeed = 0;
            thisTransform = transform;
            userInput = new MobileInputModule();
            // The script stays disabled until a player-control toggle turns it on.
            enabled = false;
        }



        /// <summary>
        /// Stop disables both the script and the orbit while keeping follow rotation on; any other
        /// control type enables both.
        /// </summary>
        void PlayerControl_togglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, PlayerControl player)
        {
            if (control == PlayerControlType.Stop)
            {
                enabled = false;
                SetCameraEnable(false,true);
            }
            else
            {
                enabled = true;
                SetCameraEnable(true,true);
            }
        }



        /// <summary>
        /// Same behaviour as the overload above, for a NetworkCharacter sender.
        /// </summary>
        void PlayerControl_togglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, NetworkCharacter player)
        {
            if (control == PlayerControlType.Stop)
            {
                enabled = false;
                SetCameraEnable(false, true);
            }
            else
            {
                enabled = true;
                SetCameraEnable(true, true);
            }
        }
    }
}

/// <summary>
/// Serializable so the two config fields can be edited in the Inspector; the initializers are the
/// starting values for new instances.
/// </summary>
[System.Serializable]
public class PlayerCameraConfig
{
    public float orbitDamping = 10.0f;
    public float clampAngle = 80.0f;
    public float zDefault = -15;
    public float zDisplace = -50;
    public float upLookRotation = -10;
}
