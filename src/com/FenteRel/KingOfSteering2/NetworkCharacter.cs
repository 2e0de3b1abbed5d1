/*
 * Switches a networked player character between driving, where the body is parented into a car
 * seat or hangout slot, and free roam on foot, and keeps remote copies of that character in step.
 * On the owning client, joystick and toggle events drive ground movement or start coroutines that
 * walk the character to a door, play the door and IK animations and seat it, or reverse those
 * steps to get out. On every other client the component disables itself, enables
 * NetworkCharacterClient, and after 2.5 seconds asks the owner for its state by RPC; the owner's
 * reply runs SetState, which seats or frees the body and sets isAllSet. Until isAllSet is true,
 * three of the mode RPCs only store their arguments in the container fields. The car reference,
 * the chosen car side, the control type and the hangout flag are shared by all of these paths, and
 * isSwitchingInProcess stops movement and interaction while a transition runs.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Characters.ThirdPerson;
using TorveVel.Templates.CarConfigurations;
using System;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace com.FenteRel.KingOfSteering2{

    /// <summary>
    /// Network character class which takes care of character interactions
    /// </summary>
    public class NetworkCharacter : MonoBehaviourPunCallbacks
    {
        /// <summary>
        /// Callback signature for control changes; contactCar can be null, as when a player is
        /// dropped out of hangout mode at once.
        /// </summary>
        public delegate void TogglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, NetworkCharacter player);
        /// <summary>
        /// Static, so one subscriber list serves every character; handlers tell characters apart by
        /// the player argument.
        /// </summary>
        public static event TogglePlayerControl togglePlayerControl;
        /// <summary>
        /// Invokes the static event only when it has at least one subscriber, so raising it with no
        /// listeners does nothing.
        /// </summary>
        private void RaiseOnTogglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, NetworkCharacter player)
        {
            if (togglePlayerControl != null)
            {
                togglePlayerControl(control, contactCar, player);
            }
        }

        public delegate void OnPlayerGetBusted();
        public static event OnPlayerGetBusted playerGetBusted;
        /// <summary>
        /// Raised by GetStabbed through a three-second delayed coroutine rather than at the moment
        /// of the stab.
        /// </summary>
        private void RaiseOnPlayerGetBusted()
        {
            if (playerGetBusted != null)
            {
                playerGetBusted();
            }
        }

        public ThirdPersonCharacter thirdPersonController;
        public NetworkIKHandler ikHandler;
        /// <summary>
        /// Layer mask for the forward raycasts that find a car to enter, in SetTriggerProperties
        /// and CanSeatInToCar.
        /// </summary>
        public LayerMask carLayer;
        /// <summary>
        /// Sampled from 0 to 1 in MovePlayerToCarSeat; the push velocity there is scaled by one
        /// minus this curve, so a curve ending at 1 brings the push to a stop.
        /// </summary>
        public AnimationCurve jumpOutOfCarCurve;
        /// <summary>
        /// True while riding in one of a car's hangout slots; set by the side check in
        /// SetTriggerProperties or by received RPCs, and cleared on every exit path.
        /// </summary>
        public bool isInHangoutMode;

        /// <summary>
        /// Walking uses forward * stick magnitude * walkSpeed * 0.75 as its target velocity; the
        /// walk to a car door uses forward * walkSpeed.
        /// </summary>
        public float walkSpeed = 3;

        /// <summary>
        /// Reach of the car-finding raycasts, measured from one unit above the character's
        /// position.
        /// </summary>
        public float maxDistanceToGetInCar = 5;

        /// <summary>
        /// Index into the car's hangout slots; ChangeHangoutType wraps it back to 0, slot 0 hides
        /// the body and uses the hangout camera, and leaving the car while driving requires it to
        /// be 0.
        /// </summary>
        public int currentHangoutPlace;

        public bl_MiniMapItem miniMapItem;

        /// <summary>
        /// Latest joystick value; x becomes sideways and y forward movement once turned into camera
        /// space.
        /// </summary>
        Vector2 movementAxis;

        Rigidbody thisBody;

        /// <summary>
        /// Every instance starts as Driving in Start; ImmediateModeToDrive or ReceivePlayerState
        /// then puts the body in a seat.
        /// </summary>
        private PlayerControlType playerControlType;

        private bool isContactWithCar;
        /// <summary>
        /// True while getting in, getting out or after a stab; Update skips all movement while it
        /// is set, and the collision handlers only react while it is set.
        /// </summary>
        private bool isSwitchingInProcess;

        /// <summary>
        /// Combined with the UI manager's CanPlayerMove in CanMoveOnGround; both must allow
        /// movement.
        /// </summary>
        private bool isGroundMovementEnabled = true;

        /// <summary>
        /// Car the character sits in or stands beside; set by raycast, by lookup of the owner's own
        /// car, or from an actor number received by RPC.
        /// </summary>
        CarPropertyAssigner contactedCarProperties;

        /// <summary>
        /// Trigger data for the side of the car the character stands on; it chooses the stand
        /// point, the door, and whether the driver-side animation is used.
        /// </summary>
        CarTriggerProperties carStandPositioner;

        /// <summary>
        /// Set by collisions during a switch and consumed by the next loop pass of
        /// MoveToCarInteractionPosition, which then steps back and picks a side again.
        /// </summary>
        private bool wantToChangeDirection = false;

        /// <summary>
        /// Becomes true only in SetState, after the owner's state has been applied; before that,
        /// hangout and mode RPCs are stored instead of applied.
        /// </summary>
        private bool isAllSet;

        private Quaternion targetRot;
        /// <summary>
        /// Fetched and initialised on first use by the drive and free-roam RPC handlers.
        /// </summary>
        private NetworkCharacterClient client;

        float floatPrecisionToSend = 1000;

        #region StateUpdaterVariables
        /// <summary>
        /// Hold the arguments of mode RPCs that arrive before isAllSet; each such RPC replaces
        /// whatever its container held before.
        /// </summary>
        public ChangeHangOutPoseRPCContainer changeHangoutPosContainer;
        public SetDriveModeRPCContainer driveModeRPCContainer;
        public SetFreeRoamModeRPCContainer freeRoamModeRPCContainer;
        #endregion

        #region BaseSetup
        private void Awake()
        {
            // Cached here, before Start, so the movement and exit routines can use the body
            // without looking it up each frame.
            thisBody = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Called by name through Invoke, so renaming it stops the delayed call without any compile
        /// error.
        /// </summary>
        private void DisablePlayerVisibility()
        {
            if (GetComponent<PlayerConfigureHelper>() != null)
            {
                GetComponent<PlayerConfigureHelper>().ChangePlayerVisibility(false);
            }
        }

        private void Start()
        {
            // Both owner and remote copies begin as Driving; the delayed seating calls below rely
            // on this starting value.
            playerControlType = PlayerControlType.Driving;

            // Remote copy: input handling is handed to NetworkCharacterClient and this component
            // turns itself off.
            if (!photonView.IsMine)
            {
                GetComponent<NetworkCharacterClient>().enabled = true;
                GetComponent<NetworkCharacterClient>().Initialize(this);
                miniMapItem.enabled = true;
                // Disabling fires OnDisable, which removes the input subscriptions, so a remote
                // copy never reacts to the local joystick; Update also stops running.
                this.enabled = false;
                // The 2.5 second delay gives the network objects time to appear before the owner
                // is asked; the answer comes back through ReceivePlayerState.
                Invoke("RequestCarStateToOwners", 2.5f);
                Invoke("DisablePlayerVisibility", 0.15f);
            }
            else
            {
                // Owner copy: the camera follows this transform and the owner is seated in its own
                // car after 2.5 seconds.
                PlayerCameraMotion.Instance.targetPlayer = transform;
                GetComponent<PlayerConfigureHelper>().enabled = true;
                Invoke("ImmediateModeToDrive", 2.5f);
                Invoke("DisablePlayerVisibility", 0.15f);
                // Started on GameManager, so the coroutine belongs to that object rather than to
                // this one; after 4 seconds it shows the body again, and EnablePlayerVisibility
                // checks whether this object has been destroyed.
                GameManager.Instance.StartCoroutine(WaitAndExecuteEvent(4, EnablePlayerVisibility));
            }

        }

        /// <summary>
        /// Subscriptions here and removals in OnDisable stay paired, so a disabled or destroyed
        /// character never receives joystick, toggle or animation events.
        /// </summary>
        private void OnEnable()
        {
            PlayerMovementView.onJoyStickWalkAction += PlayerMovementView_onJoyStickWalkAction;
            PlayerMovementView.onToggleDrivingMode += PlayerMovementView_onToggleDrivingMode;
            GameplayView.onPlayPlayerAnimation += GameplayView_onPlayPlayerAnimation;
        }

        private void OnDisable()
        {
            PlayerMovementView.onJoyStickWalkAction -= PlayerMovementView_onJoyStickWalkAction;
            PlayerMovementView.onToggleDrivingMode -= PlayerMovementView_onToggleDrivingMode;
            GameplayView.onPlayPlayerAnimation -= GameplayView_onPlayPlayerAnimation;
        }

        /// <summary>
        /// Per-frame dispatch to in-car or on-foot control, skipped entirely while a get-in,
        /// get-out or stab sequence is running.
        /// </summary>
        private void Update()
        {
            if (!isSwitchingInProcess)
            {
                if (playerControlType == PlayerControlType.Driving)
                {
                    ControlInCarMovement();
                }
                else
                {
                    ControlGroundMovement();
                }
            }
        }

        /// <summary>
        /// Only during a switch, touching another player or a traffic car asks the door-approach
        /// loop to back off and choose a side again.
        /// </summary>
        private void OnCollisionEnter(Collision col)
        {
            string tag = col.transform.tag;
            if (isSwitchingInProcess)
            {               
                if (tag.Equals("Player") || tag.Equals("TrafficCar"))
                {
                    wantToChangeDirection = true;
                }
            }
        }

        /// <summary>
        /// Repeats the enter check every frame of contact, so a character still touching an
        /// obstacle keeps raising the flag after the loop clears it.
        /// </summary>
        private void OnCollisionStay(Collision col)
        {
            string tag = col.transform.tag;
            if (isSwitchingInProcess)
            {
                if (tag.Equals("Player") || tag.Equals("TrafficCar"))
                {
                    wantToChangeDirection = true;
                }
            }
        }

        public void EnableGroundMovement(bool state)
        {
            this.isGroundMovementEnabled = state;
        }

        /// <summary>
        /// In hangout mode, calls MaintainConnectedObjectState(true) on every hangout slot of the
        /// car; with no car it returns without doing anything.
        /// </summary>
        public void OnDisconnectedFromNetwork()
        {
            if (this.isInHangoutMode)
            {
                if (contactedCarProperties == null)
                {
                    return;
                }

                foreach (HangoutPlayer player in contactedCarProperties.hangoutSlots)
                {
                    player.MaintainConnectedObjectState(true);
                }
            }
        }

        /// <summary>
        /// Steps to the next hangout slot and wraps around; with three slots the index goes 0, 1,
        /// 2, then back to 0, and SetHangoutStates gets both the new and the old index.
        /// </summary>
        public void ChangeHangoutType()
        {
            if (this.isInHangoutMode)
            {
                int prevIndex = currentHangoutPlace;
                currentHangoutPlace++;
                if (currentHangoutPlace >= this.contactedCarProperties.GetTotalHangoutPlaces())
                {
                    currentHangoutPlace = 0;
                }

                SetHangoutStates(currentHangoutPlace, prevIndex);
            }
        }

        public CarPropertyAssigner GetPlayerCar()
        {
            return contactedCarProperties;
        }

        /// <summary>
        /// Clearing the switch flag lets Update run movement again; the IK handler is reset at the
        /// same time.
        /// </summary>
        public void ResetPlayer()
        {
            this.isSwitchingInProcess = false;
            ikHandler.ResetPlayer();
        }

        /// <summary>
        /// A character can only be stabbed while on foot and not in the middle of a get-in or
        /// get-out sequence.
        /// </summary>
        public bool CanVictimAbleToStab()
        {
            return !isSwitchingInProcess && playerControlType != PlayerControlType.Driving;
        }

        public CarPropertyAssigner GetAttachedCar()
        {
            return contactedCarProperties;
        }

        public PlayerControlType GetPlayerControllType()
        {
            return playerControlType;
        }

        /// <summary>
        /// Setting the switch flag freezes movement; the busted event fires three seconds later
        /// only if this object still exists then.
        /// </summary>
        public void GetStabbed()
        {
            ikHandler.SetStabbed();
            isSwitchingInProcess = true;

            StartCoroutine(WaitAndExecuteEvent(3, RaiseOnPlayerGetBusted));
        }

        /// <summary>
        /// Re-runs the raycast and side check so the car and door are current before the get-in
        /// coroutine starts.
        /// </summary>
        public void SetReadyForDrive()
        {
            SetTriggerProperties();
            StartCoroutine(WaitAndExecuteCarInAnimation());
        }

        /// <summary>
        /// Expects contactedCarProperties to be set; ToggleDrivingMode only calls this after
        /// GetCarOutDirectionalState returned a value, which needs a car.
        /// </summary>
        public void SetReadyForFreeRoam()
        {
            isSwitchingInProcess = true;
            contactedCarProperties.hangOutCamera.SetCameraEnabled(false, true);

            // A passenger in someone else's car calls SetHangOutState(0, null) on that car; only
            // the car's owner calls SetCarLockState.
            if (!contactedCarProperties.GetPhotonView().IsMine && isInHangoutMode)
            {
                contactedCarProperties.SetHangOutState(0, null);
            }

            if (contactedCarProperties.GetPhotonView().IsMine)
            {
                contactedCarProperties.SetCarLockState();
            }

            StartCoroutine(CarOutAnimationHelper());
          }

        /// <summary>
        /// Two cases allow interaction: driving with a clear exit on the left and in slot 0, or on
        /// foot with a car beside the character whose hangout state allows boarding. CanSeatInToCar
        /// runs first and updates carStandPositioner, which GetCarHangoutState then reads.
        /// </summary>
        public bool CanInteractWithCar()
        {
            return !isSwitchingInProcess && ((playerControlType == PlayerControlType.Driving && GetCarOutDirectionalState() != null && currentHangoutPlace == 0) || (playerControlType == PlayerControlType.FreeRoam && CanSeatInToCar() && GetCarHangoutState()));
        }

        /// <summary>
        /// The this != null test is Unity's destroyed-object check, as this can be called after the
        /// character is gone. It falls back to the owner's own car and leaves camera and physics
        /// settings unchanged.
        /// </summary>
        public void SetClientFreeRoamWhenNetworkCarDestroyInHangoutMode()
        {
            if (this != null)
            {
                Debug.Log("immediate out of hangout mode not owner");
                contactedCarProperties = MultiplayerGameManager.Instance.GetCar(photonView.Owner);
                playerControlType = PlayerControlType.FreeRoam;
                if (ikHandler != null)
                {
                    ikHandler.StopDrivingMode(0);
                    ikHandler.StopCarDoorHandIK();
                }
                isInHangoutMode = false;
                currentHangoutPlace = 0;
                transform.SetParent(null);
            }
        }

        /// <summary>
        /// Drops the local player straight out of hangout mode without animation: unparents,
        /// restores camera, physics and collider, and raises the control event with a null car.
        /// </summary>
        public void ImmediateGetOutOfHangoutMode()
        {
            Debug.Log("immediate out of hangout mode");
            transform.SetParent(null);
            playerControlType = PlayerControlType.FreeRoam;
            ikHandler.StopDrivingMode(0);
            ikHandler.StopCarDoorHandIK();
            // Keeps only the yaw so the character stands upright after being parented to a tilted
            // hangout slot.
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            isInHangoutMode = false;
            currentHangoutPlace = 0;
            CarPropertyAssigner car = MultiplayerGameManager.Instance.GetCar(photonView.Owner);
            TogglePlayerMode(playerControlType, car, false, true, false);
            CameraSwitcher.Instance.SetPlayerCamera(true);
            RaiseOnTogglePlayerControl(playerControlType, null, this);
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<CapsuleCollider>().enabled = true;
            isSwitchingInProcess = false;
            isContactWithCar = false;
            GetComponent<PlayerConfigureHelper>().ToggleHead(true);
        }

        /// <summary>
        /// Determines if the driver is in hangout mode
        /// </summary>
        public bool CanSwitchHangoutMode()
        {
            return playerControlType == PlayerControlType.Driving && isInHangoutMode;
        }

        private void GameplayView_onPlayPlayerAnimation(PlayerAnimationTypes type)
        {
            ikHandler.PlayPlayerAnimation(type);
        }

        /// <summary>
        /// Calls MaintainConnectedObjectState(true) on the old slot, moves the body to the new one,
        /// then picks camera and visibility: slot 0 hides the body and uses the hangout camera, any
        /// other slot shows it with the player camera. The new index is then sent to other clients.
        /// </summary>
        void SetHangoutStates(int index, int prevIndex)
        {
            HangoutPlayer props = contactedCarProperties.GetHangOutPropertiesAt(index);
            HangoutPlayer prevProp = contactedCarProperties.GetHangOutPropertiesAt(prevIndex);

            prevProp.MaintainConnectedObjectState(true);

            SetPositionAccordingToHangoutState(props);

            if (index == 0)
            {
                GetComponent<PlayerConfigureHelper>().ChangePlayerVisibility(false);
                CameraSwitcher.Instance.SetHangoutCamera();
            }
            else
            {
                CameraSwitcher.Instance.SetPlayerCamera(false);
                GetComponent<PlayerConfigureHelper>().ChangePlayerVisibility(true);
            }

            ChangeHangoutModeTypeRPC(index);
        }

        /// <summary>
        /// Stores this transform in the slot, parents to the slot's hip point with its offset,
        /// resets local rotation, points the IK at the slot's hand and foot targets, then calls
        /// MaintainConnectedObjectState(false) on the slot.
        /// </summary>
        void SetPositionAccordingToHangoutState(HangoutPlayer hangoutProps)
        {
            hangoutProps.playerTransform = this.transform;
            transform.SetParent(hangoutProps.hipPositioner);
            transform.localPosition = hangoutProps.positionDisplace;
            transform.localEulerAngles = Vector3.zero;

            ikHandler.ChangeHangoutModeType(hangoutProps.animationTrigger, hangoutProps.hangoutModeStatePresenter, hangoutProps.leftHandPositioner, hangoutProps.rightHandPositioner, hangoutProps.leftFeetPositioner, hangoutProps.rightFeetPositioner);
            hangoutProps.MaintainConnectedObjectState(false);
        }

        void EnablePlayerVisibility()
        {
            if (this != null && GetComponent<PlayerConfigureHelper>() != null)
            {
                GetComponent<PlayerConfigureHelper>().ChangePlayerVisibility(true);
            }
        }

        /// <summary>
        /// Boarding is always allowed in one's own car or when no side was chosen; otherwise the
        /// car's hangout state must be on, the character must be on the passenger side and the door
        /// must be unlocked.
        /// </summary>
        bool GetCarHangoutState()
        {
            if (contactedCarProperties != null && contactedCarProperties.GetPhotonView().IsMine)
            {
                return true;
            }
            if (carStandPositioner == null)
            {
                return true;
            }
            return carStandPositioner.thisCarProperties.GetHangOutState() && !carStandPositioner.isDriverSide && !carStandPositioner.thisCarProperties.IsDoorLocked;
        }

        /// <summary>
        /// The door counts as open when it is unlocked or when the local client owns the car.
        /// </summary>
        bool GetCarLockState()
        {
            return !contactedCarProperties.IsDoorLocked || contactedCarProperties.GetPhotonView().IsMine;
        }

        /// <summary>
        /// Seats the owner in its own car at spawn. The body sits one unit below the seat hip
        /// point, and physics and collider are switched off so they don't fight the parenting.
        /// SetTriggerProperties runs after the left side is picked, so a car hit by its raycast can
        /// replace the car and side found here before the IK is set up.
        /// </summary>
        void ImmediateModeToDrive()
        {
            this.isSwitchingInProcess = false;
            this.isContactWithCar = true;
            playerControlType = PlayerControlType.Driving;
            contactedCarProperties = MultiplayerGameManager.Instance.GetCar(photonView.Owner);
            if (contactedCarProperties != null)
            {
                carStandPositioner = contactedCarProperties.leftSideTriggerProperties;
                transform.SetParent(contactedCarProperties.seatHipPositioner);
                transform.localPosition = Vector3.down;
                transform.localRotation = Quaternion.identity;
                GetComponent<Rigidbody>().isKinematic = true;
                GetComponent<CapsuleCollider>().enabled = false;
                SetTriggerProperties();
                ikHandler.SetForDrivingMode(contactedCarProperties.leftSteerHandPositioner, contactedCarProperties.rightSteerHandPositioner, contactedCarProperties.leftFeetPositioner, contactedCarProperties.rightFeetPositioner);
                ikHandler.StartInteraction();
                RaiseOnTogglePlayerControl(playerControlType, contactedCarProperties, this);
            }
        }

        /// <summary>
        /// Raycasts forward from one unit up to find a car and tells other clients its owner's
        /// actor number. With no hit, the previous car is kept and only the side is worked out
        /// again.
        /// </summary>
        void SetTriggerProperties()
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position + Vector3.up, transform.forward, out hit, maxDistanceToGetInCar, carLayer))
            {
                contactedCarProperties = hit.transform.GetComponentInParent<CarPropertyAssigner>();
                if (contactedCarProperties != null)
                {
                    this.SendContactCarRpc(contactedCarProperties.GetPhotonView().Owner);
                }
            }

            if (contactedCarProperties != null)
            {
                // The dot product tells which side the character stands on. Standing k units along
                // the car's right axis gives car minus player = -right*k, so the dot is -1 and the
                // right side is chosen; a negative value means right.
                float side = Vector3.Dot(contactedCarProperties.transform.right, (contactedCarProperties.transform.position - transform.position).normalized);
                if (side < 0)
                {
                    // Only the right side of a car owned by someone else, with its hangout state
                    // on, leads to hangout mode; the left side always means the driver seat.
                    if (!contactedCarProperties.GetPhotonView().IsMine && contactedCarProperties.GetHangOutState())
                    {
                        isInHangoutMode = true;
                    }
                    else
                    {
                        isInHangoutMode = false;
                    }
                    carStandPositioner = contactedCarProperties.rightSideTriggerProperties;
                }
                else
                {
                    isInHangoutMode = false;
                    carStandPositioner = contactedCarProperties.leftSideTriggerProperties;
                }
            }
        }

        void ControlInCarMovement()
        {
            if (contactedCarProperties != null && !isSwitchingInProcess)
            {

            }
        }

        /// <summary>
        /// Accepts a car only when the character is mostly beside it: a dot product above 0.7 in
        /// absolute value means within about 45 degrees of the car's side axis, so approaches from
        /// the front or back fail. A success also runs SetTriggerProperties, which raycasts again
        /// and updates the car and side.
        /// </summary>
        bool CanSeatInToCar()
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position + Vector3.up, transform.forward, out hit, maxDistanceToGetInCar, carLayer))
            {
                Transform chit = hit.transform;
                float side = Vector3.Dot(chit.right, (chit.position - transform.position).normalized);
                if (Mathf.Abs(side) > 0.7f)
                {
                    SetTriggerProperties();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stick values of 0.05 or less count as released. Input is turned into camera space for
        /// ThirdPersonCharacter, and the velocity is eased toward the walking target; full stick
        /// with walkSpeed 3 gives 1 * 3 * 0.75 = 2.25 units per second.
        /// </summary>
        void ControlGroundMovement()
        {
            if (movementAxis.magnitude > 0.05f && CanMoveOnGround())
            {
                Vector3 dir = new Vector3(movementAxis.x, 0, movementAxis.y);
                Vector3 dir2 = CameraSwitcher.Instance.playerCameraController.transform.TransformDirection(dir);
                if (thirdPersonController.m_IsGrounded)
                {
                    thirdPersonController.Move(dir2, false, false);
                    thisBody.velocity = Vector3.Lerp(thisBody.velocity, transform.forward * movementAxis.magnitude * walkSpeed * 0.75f, Time.deltaTime * 12f);
                }
                else
                {
                    // While airborne, a zero move is passed, so the character can't be steered in
                    // the air.
                    thirdPersonController.Move(Vector2.zero, false, false);
                }
            }
            else
            {
                if (thirdPersonController.m_IsGrounded)
                {
                    // With no input on the ground, velocity decays toward zero at a rate of 15 per
                    // second, and the character controller gets a zero move.
                    thisBody.velocity = Vector3.Lerp(thisBody.velocity, Vector3.zero, Time.deltaTime * 15f);
                }
                thirdPersonController.Move(Vector2.zero, false, false);
            }
        }

        private bool CanMoveOnGround()
        {
            return isGroundMovementEnabled && InGameUIManager.Instance.CanPlayerMove();
        }

        private void PlayerMovementView_onJoyStickWalkAction(Vector2 axis)
        {
            movementAxis = axis;
        }

        /// <summary>
        /// Only the owning client toggles; remote copies have already removed this subscription by
        /// disabling the component.
        /// </summary>
        private void PlayerMovementView_onToggleDrivingMode()
        {
            if (photonView.IsMine)
            {
                ToggleDrivingMode();
            }
        }

        /// <summary>
        /// Getting out needs a clear exit on the left side; the body is unparented before
        /// SetReadyForFreeRoam so the exit animation runs in world space. Getting in needs a car
        /// beside the character; the hangout flag is cleared first because SetTriggerProperties
        /// inside SetReadyForDrive decides it again.
        /// </summary>
        void ToggleDrivingMode()
        {
            if (playerControlType == PlayerControlType.Driving)
            {
                if (GetCarOutDirectionalState() != null)
                {
                    playerControlType = PlayerControlType.FreeRoam;
                    ikHandler.StopCarDoorHandIK();
                    transform.parent = null;
                    SetReadyForFreeRoam();
                    GetComponent<PlayerConfigureHelper>().ToggleHead(true);
                }
            }
            else
            {
                if (CanSeatInToCar())
                {
                    isSwitchingInProcess = true;
                    playerControlType = PlayerControlType.Driving;
                    isInHangoutMode = false;
                    SetReadyForDrive();
                }
            }
        }

        #endregion

        Vector3 GetMoveDirection(Vector3 direction)
        {
            return transform.forward * -10;
        }

        #region Initializers

        /// <summary>
        /// Casts two units along the car's left axis from a point one unit up and one unit to the
        /// right of the left stand point; any collider in that path blocks the exit and null is
        /// returned. Only the left side is ever returned.
        /// </summary>
        CarTriggerProperties GetCarOutDirectionalState()
        {
            if (contactedCarProperties == null)
            {
                return null;
            }

            Vector3 pos = contactedCarProperties.leftSideTriggerProperties.standPositioner.position + Vector3.up + contactedCarProperties.leftSideTriggerProperties.standPositioner.right;
            if (Physics.Raycast(pos, -contactedCarProperties.transform.right, 2))
            {
                return null;
            }

            return contactedCarProperties.leftSideTriggerProperties;
        }

        /// <summary>
        /// The driver-side door animation is used only when the side is the driver's and the
        /// character is not boarding as a hangout passenger.
        /// </summary>
        bool IsDriverSideInAnimation(CarTriggerProperties props)
        {
            return !isInHangoutMode ? props.isDriverSide : false;
        }

        /// <summary>
        /// Applies the state received from the owner without animation, then marks the character
        /// ready so later mode RPCs take effect at once.
        /// </summary>
        void SetState()
        {
            if (playerControlType == PlayerControlType.Driving)
            {
                SetDriveMode();
            }
            else
            {
                SetFreeRoamMode();
            }

            this.isAllSet = true;
        }

        /// <summary>
        /// Seats a remote copy at once. In hangout mode it takes the car's next free slot and
        /// claims it; when GetNextHangOutIndex returns -1 it uses slot 0 without claiming it. In
        /// the driver seat the body sits one unit below the seat hip point with IK on the steering
        /// wheel.
        /// </summary>
        void SetDriveMode()
        {
            if (contactedCarProperties == null)
            {
                return;
            }

            Transform targetPos = contactedCarProperties.seatHipPositioner;
            if (isInHangoutMode)
            {
                HangoutPlayer hangoutProps = contactedCarProperties.GetNextHangOutPlace();
                int index = contactedCarProperties.GetNextHangOutIndex();

                if (index != -1)
                {
                    contactedCarProperties.SetHangOutState(index, this, true);
                }
                else
                {
                    hangoutProps = contactedCarProperties.hangoutSlots[0];
                }
                targetPos = hangoutProps.hipPositioner;

                ikHandler.SetForDrivingMode(hangoutProps.leftHandPositioner, hangoutProps.rightHandPositioner, hangoutProps.leftFeetPositioner, hangoutProps.rightFeetPositioner);
                ikHandler.ChangeHangoutModeType(hangoutProps.animationTrigger, hangoutProps.hangoutModeStatePresenter, hangoutProps.leftHandPositioner, hangoutProps.rightHandPositioner, hangoutProps.leftFeetPositioner, hangoutProps.rightFeetPositioner);

                transform.SetParent(targetPos);
                transform.localPosition = hangoutProps.positionDisplace;
                transform.localRotation = Quaternion.identity;
            }
            else
            {
                CarPropertyAssigner props = contactedCarProperties;
                ikHandler.SetForDrivingMode(props.leftSteerHandPositioner, props.rightSteerHandPositioner, props.leftFeetPositioner, props.rightFeetPositioner);

                transform.SetParent(targetPos);
                transform.localPosition = Vector3.down;
                transform.localRotation = Quaternion.identity;
            }
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<CapsuleCollider>().enabled = false;
            GetComponent<PlayerConfigureHelper>().ToggleHead(true);
        }

        /// <summary>
        /// Restores physics and collider, zeroes velocity and clears the switch flag, so the remote
        /// body can move freely again.
        /// </summary>
        void SetFreeRoamMode()
        {
            ikHandler.StopDrivingMode(0);
            GetComponent<PlayerConfigureHelper>().ToggleHead(true);
            thisBody.isKinematic = false;
            thisBody.velocity = Vector3.zero;
            GetComponent<CapsuleCollider>().enabled = true;
            isSwitchingInProcess = false;
            isContactWithCar = false;
        }



        #endregion

        #region CoRoutines

        /// <summary>
        /// Get-in sequence: falls back to the player's own car, picks the car or hangout camera,
        /// walks to the door, opens it locally and by RPC, waits for the IK to report ready for at
        /// most one second, sets up seat or slot IK, and finally parents the body into place.
        /// </summary>
        IEnumerator WaitAndExecuteCarInAnimation()
        {
            if (contactedCarProperties == null)
            {
                contactedCarProperties = MultiplayerGameManager.Instance.playerCar;
            }

            if (!isInHangoutMode)
            {
                CameraSwitcher.Instance.SetCarCamera(contactedCarProperties);
            }
            else
            {
                CameraSwitcher.Instance.SetHangoutCamera();
            }

            contactedCarProperties.hangOutCamera.SetCameraEnabled(isInHangoutMode, false);

            yield return StartCoroutine(MoveToCarInteractionPosition());

            CarDoorController door = contactedCarProperties.driverSideDoor;
            if (carStandPositioner != null)
            {
                door = carStandPositioner.isDriverSide ? contactedCarProperties.driverSideDoor : contactedCarProperties.rightSideDoor;
                this.ikHandler.OpenCarDoorAnimation(IsDriverSideInAnimation(carStandPositioner), door);
                SendOpenDoor(IsDriverSideInAnimation(carStandPositioner));
            }
            else
            {
                ikHandler.OpenCarDoorAnimation(!isInHangoutMode, door);
                SendOpenDoor(!isInHangoutMode);
            }

            // The one-second cap keeps the sequence moving if the IK handler never reports the
            // drive status.
            float time = 0;
            while (!ikHandler.GetDriveStatus() && time < 1f)
            {
                time += Time.deltaTime;
                yield return 0;
            }

            Transform targetPos = contactedCarProperties.seatHipPositioner;
            Vector3 seatDisplace = Vector3.down;
            if (!isInHangoutMode)
            {
                ikHandler.SetForDrivingMode(contactedCarProperties.leftSteerHandPositioner, contactedCarProperties.rightSteerHandPositioner, contactedCarProperties.leftFeetPositioner, contactedCarProperties.rightFeetPositioner);
            }

            else
            {
                HangoutPlayer hangoutProps = contactedCarProperties.GetNextHangOutPlace();
                int index = contactedCarProperties.GetNextHangOutIndex();
                ikHandler.SetForHangoutMode(hangoutProps.leftHandPositioner, hangoutProps.rightHandPositioner, hangoutProps.leftFeetPositioner, hangoutProps.rightFeetPositioner);
                ikHandler.ChangeHangoutModeType(hangoutProps.animationTrigger, hangoutProps.hangoutModeStatePresenter, hangoutProps.leftHandPositioner, hangoutProps.rightHandPositioner, hangoutProps.leftFeetPositioner, hangoutProps.rightFeetPositioner);
                contactedCarProperties.SetHangOutState(index, this, true);

                targetPos = hangoutProps.hipPositioner;
                seatDisplace = hangoutProps.positionDisplace;
            }

            // MaintainLocPosition was started by name and keeps writing the position every frame;
            // it has to stop before the body is moved into the seat.
            StopCoroutine("MaintainLocPosition");

            // Entering as driver from the right side first slides the body across to the driver
            // seat.
            if (!carStandPositioner.isDriverSide && !isInHangoutMode)
            {
                yield return StartCoroutine(MoveToDriverSideFromRight());
            }

            // Cleared before the parenting, so Update runs again on the next frame.
            isSwitchingInProcess = false;

            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<CapsuleCollider>().enabled = false;
            transform.SetParent(targetPos);
            transform.localPosition = seatDisplace;
            transform.localEulerAngles = Vector3.zero;
            RaiseOnTogglePlayerControl(playerControlType, contactedCarProperties, this);
            TogglePlayerMode(playerControlType, contactedCarProperties, false, isInHangoutMode);
        }

        /// <summary>
        /// A rate of 3.33 per second makes the slide take about 0.3 seconds; the target is one unit
        /// below the driver seat hip point, and the rotation turns to the seat's.
        /// </summary>
        IEnumerator MoveToDriverSideFromRight()
        {
            float rate = 3.3333333f;
            float i = 0;

            Transform targetPos = contactedCarProperties.seatHipPositioner;
            Vector3 initTargetPos = transform.position;
            Quaternion rot = transform.rotation;
            Vector3 lerpPos = targetPos.position + Vector3.down;

            while (i < 1f)
            {
                i += rate * Time.deltaTime;
                transform.position = Vector3.Lerp(initTargetPos, lerpPos, i);
                transform.rotation = Quaternion.Lerp(rot, targetPos.rotation, i);
                yield return 0;
            }
        }

        /// <summary>
        /// Walks toward the stand point, height matched to the character, until within one unit or
        /// 1.5 seconds have passed. A collision flag turns the walk backwards for that frame and
        /// repeats the side check. The body is then placed at the stand point, pinned one unit
        /// below it, and turned to face its rotation over a quarter second.
        /// </summary>
        IEnumerator MoveToCarInteractionPosition()
        {
            Transform target;

            if (carStandPositioner == null)
            {
                target = contactedCarProperties.seatHipPositioner;
            }
            else
            {
                target = carStandPositioner.standPositioner;
            }

            Vector3 startPosTarget = target.position;
            startPosTarget.y = transform.position.y;

            float time = 0;

            while (Vector3.Distance(startPosTarget, transform.position) > 1 && time < 1.5f)
            {
                startPosTarget = target.position;
                startPosTarget.y = transform.position.y;
                Vector3 dir = (startPosTarget - transform.position).normalized;
                Vector3 forDir = contactedCarProperties.transform.forward;
                if (wantToChangeDirection)
                {
                    dir = -transform.forward;
                    SetTriggerProperties();
                    target = carStandPositioner.standPositioner;
                    startPosTarget = target.position;
                    startPosTarget.y = transform.position.y;
                    wantToChangeDirection = false;
                }
                thirdPersonController.Move(dir * 0.5f, false, false);
                thisBody.velocity = Vector3.Lerp(thisBody.velocity, transform.forward * walkSpeed, Time.deltaTime * 2);
                time += Time.deltaTime;
                yield return 0;
            }

            // A loop that ran close to its 1.5 second limit means the stand point was not reached,
            // so a one-second move carries the body there; otherwise a 0.2 second move finishes
            // the approach.
            if (time > 1.4f)
            {
                yield return StartCoroutine(MoveToCarDoor(transform, startPosTarget, target.rotation));
            }
            else
            {
                yield return StartCoroutine(RotatePlayerToCarSeatPositioner(carStandPositioner.standPositioner));
            }

            // The three values go in one object because StartCoroutine with a method name passes a
            // single argument; starting it by name also lets it be stopped by name later.
            CarSeatValueMaintainer maintainer = new CarSeatValueMaintainer();
            maintainer.target = transform;
            maintainer.follow = target;
            maintainer.displace = Vector3.down;
            StartCoroutine("MaintainLocPosition", maintainer);

            float rate = 4;
            float i = 0;
            Quaternion rot = transform.rotation;
            while (i < 1f)
            {
                i += rate * Time.deltaTime;
                transform.rotation = Quaternion.Lerp(rot, target.rotation, i);
                yield return 0;
            }
        }

        /// <summary>
        /// A rate of 1 makes this a one-second move and turn of the given transform to the given
        /// pose.
        /// </summary>
        IEnumerator MoveToCarDoor(Transform target, Vector3 position, Quaternion rotation)
        {
            float rate = 1;
            float i = 0.0f;

            Vector3 initPos = target.position;
            Quaternion initRotation = target.rotation;

            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                target.position = Vector3.Lerp(initPos, position, i);
                target.rotation = Quaternion.Lerp(initRotation, rotation, i);
                yield return 0;
            }
        }

        private class CarSeatValueMaintainer
        {
            public Transform target;
            public Transform follow;
            public Vector3 displace;
        }

        /// <summary>
        /// Loops forever, copying the follow transform's pose plus the offset each frame; only
        /// StopCoroutine("MaintainLocPosition") or the object stopping ends it.
        /// </summary>
        IEnumerator MaintainLocPosition(CarSeatValueMaintainer props)
        {
            while (true)
            {
                props.target.position = props.follow.position + props.displace;
                props.target.rotation = props.follow.rotation;
                yield return 0;
            }
        }

        /// <summary>
        /// Get-out sequence: the right door is used in hangout mode, the IK exit starts with a 0.25
        /// value, and hangout passengers first slide to the stand point. Once the IK exit animation
        /// ends, physics, collider and flags are restored.
        /// </summary>
        IEnumerator CarOutAnimationHelper()
        {
            CarDoorController door = contactedCarProperties.driverSideDoor;
            if (isInHangoutMode)
            {
                door = contactedCarProperties.rightSideDoor;
            }

            TogglePlayerMode(playerControlType, contactedCarProperties, false, isInHangoutMode);
            
            ikHandler.SetForFreeRoam(door, 0.25f, isInHangoutMode);

            CameraSwitcher.Instance.SetPlayerCamera(true);

            Transform target = carStandPositioner.standPositioner;

            if (isInHangoutMode)
            {
                yield return StartCoroutine(CarRightSideOutAnimationHelper(target));
            }

            while (ikHandler.GetCarOutAnimationStatus())
            {
                yield return 0;
            }

            // playerControlType is already FreeRoam here, because ToggleDrivingMode changed it
            // before starting this sequence.
            RaiseOnTogglePlayerControl(playerControlType, contactedCarProperties, this);
            thisBody.isKinematic = false;
            thisBody.velocity = Vector3.zero;
            GetComponent<CapsuleCollider>().enabled = true;

            isSwitchingInProcess = false;
            isContactWithCar = false;
            GetComponent<PlayerConfigureHelper>().ToggleHead(true);
            isInHangoutMode = false;
        }

        /// <summary>
        /// Takes about 0.2 seconds at rate 5. The end point is read again after each step so it
        /// follows a moving car one frame late; the target rotation is read only once.
        /// </summary>
        IEnumerator CarRightSideOutAnimationHelper(Transform target)
        {
            float rateChange = 5;
            float i = 0.0f;

            Quaternion defRot = transform.rotation;
            Vector3 initPos = transform.position;
            Vector3 endPos = target.position + Vector3.down;
            Quaternion rotation = target.rotation;

            while (i < 1f)
            {
                i += rateChange * Time.deltaTime;
                transform.position = Vector3.Lerp(initPos, endPos, i);
                endPos = target.position + Vector3.down;
                transform.rotation = Quaternion.Lerp(defRot, rotation, i);
                yield return 0;
            }
        }

        /// <summary>
        /// Running exit: opens the driver door at once, turns the body 120 degrees while holding it
        /// at the seat, turns physics back on, then pushes the body out in parallel while waiting
        /// for the IK exit animation to end.
        /// </summary>
        IEnumerator CarRunningOutAnimationHelper()
        {
            CarDoorController door = contactedCarProperties.driverSideDoor;
            TogglePlayerMode(playerControlType, contactedCarProperties, true);
            if (door != null)
            {
                door.OpenDoor(0f);
            }
            CameraSwitcher.Instance.SetPlayerCamera(true);

            ikHandler.SetForFreeRoamRunning(door);

            yield return StartCoroutine(RotatePlayerToCarOut());
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<CapsuleCollider>().enabled = true;

            StartCoroutine(MovePlayerToCarSeat());

            while (ikHandler.GetCarOutAnimationStatus())
            {
                yield return 0;
            }

            Vector3 position = contactedCarProperties.seatHipPositioner.position;

            RaiseOnTogglePlayerControl(playerControlType, contactedCarProperties, this);
            yield return 0;

            isSwitchingInProcess = false;
            isContactWithCar = false;
            GetComponent<PlayerConfigureHelper>().ToggleHead(true);
            isInHangoutMode = false;
        }

        /// <summary>
        /// Pushes the body with a velocity rather than placing it. dir is the car's right axis
        /// times 5 with y removed, and the velocity is dir * -5, about 25 units per second toward
        /// the car's left on level ground, easing toward zero as the curve reaches 1 over about one
        /// second.
        /// </summary>
        IEnumerator MovePlayerToCarSeat()
        {
            float rateChange = 1;
            float i = 0.0f;

            Vector3 initPos = transform.position;

            Vector3 dir = contactedCarProperties.transform.right * 5;
            Vector3 endPos = contactedCarProperties.seatHipPositioner.position - dir;
            dir.y = 0;

            while (i < 1f)
            {
                i += rateChange * Time.deltaTime;
                // Clearing the stick every frame stops joystick input from fighting the push.
                movementAxis = Vector3.zero;
                thisBody.velocity = dir * -5 * (1 - jumpOutOfCarCurve.Evaluate(i));
                yield return 0;
            }

        }

        /// <summary>
        /// Over about 0.2 seconds, turns the yaw by -120 degrees with pitch and roll set to zero,
        /// holding the body one unit below the seat hip point each frame.
        /// </summary>
        IEnumerator RotatePlayerToCarOut()
        {
            float rateChange = 5;
            float i = 0.0f;
            Vector3 initAngle = transform.eulerAngles;

            Vector3 endAngle = initAngle;
            endAngle.y -= 120;
            endAngle.x = 0;
            endAngle.z = 0;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            while (i < 1)
            {
                i += rateChange * Time.deltaTime;
                transform.position = contactedCarProperties.seatHipPositioner.position + Vector3.down;
                transform.rotation = Quaternion.Lerp(Quaternion.Euler(initAngle), Quaternion.Euler(endAngle), i);
                yield return 0;
            }
        }

        /// <summary>
        /// Over about 0.2 seconds, moves the body to one unit below the positioner and turns it to
        /// match the positioner's rotation.
        /// </summary>
        IEnumerator RotatePlayerToCarSeatPositioner(Transform positioner)
        {
            float rateChange = 5; 
            float i = 0.0f;
            Vector3 initPos = transform.position;
            Vector3 endPos = positioner.position + Vector3.down;
            Quaternion rot = transform.rotation;
            Quaternion newRot = positioner.rotation;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            while (i < 1)
            {
                i += rateChange * Time.deltaTime;
                transform.position = Vector3.Lerp(initPos, endPos, i);
                transform.rotation = Quaternion.Lerp(rot, newRot, i);
                yield return 0;
            }
        }

        /// <summary>
        /// The this != null check uses Unity's destroyed-object test, so the callback is skipped if
        /// the character is gone when the wait ends.
        /// </summary>
        IEnumerator WaitAndExecuteEvent(float waitTime, Action callerEvent)
        {
            yield return new WaitForSeconds(waitTime);
            if (callerEvent != null && this != null)
            {
                callerEvent();
            }
        }

        #endregion

        #region PunNetworking
        /// <summary>
        /// Tells every other client the new slot index; OnChangeHangoutMode handles it there.
        /// </summary>
        public void ChangeHangoutModeTypeRPC(int placeIndex)
        {
            this.photonView.RPC("OnChangeHangoutMode", RpcTarget.Others, placeIndex);
        }

        public void TogglePlayerMode(PlayerControlType type, CarPropertyAssigner attachedCars, bool isRunning = false, bool isHangoutMode = false, bool sendRPC = true)
        {
        }

        /// <summary>
        /// On other clients true selects the driver door and false the right-side door.
        /// </summary>
        void SendOpenDoor(bool isLeft)
        {
            this.photonView.RPC("OpenDoor", RpcTarget.Others, isLeft);
        }

        /// <summary>
        /// Sends the car owner's actor number instead of the Player object; receivers turn it back
        /// into a car with GetPhotonCar and GetCar. A null owner sends nothing.
        /// </summary>
        void SendContactCarRpc(Player carOwner)
        {
            if (carOwner != null)
            {
                this.photonView.RPC("RecieveContactCarRpc", RpcTarget.Others, carOwner.ActorNumber);
            }
        }

        /// <summary>
        /// Sent only to this character's owner, with the local actor number so the owner knows
        /// which client to answer.
        /// </summary>
        void RequestCarStateToOwners()
        {
            this.photonView.RPC("RequestPlayerState", photonView.Owner, PhotonNetwork.LocalPlayer.ActorNumber);
        }

        /// <summary>
        /// Runs on the owner and answers one client only with the control type, the hangout flag
        /// and the car owner's actor number, falling back to the owner's own car.
        /// </summary>
        void SendPlayerStateToSpecific(Player sender)
        {
            if (contactedCarProperties == null)
            {
                contactedCarProperties = MultiplayerGameManager.Instance.playerCar;
            }
            this.photonView.RPC("ReceivePlayerState", sender, playerControlType, isInHangoutMode, contactedCarProperties.GetPhotonView().Owner.ActorNumber);
        }

        [PunRPC]
        void OnChangeHangoutMode(int placeIndex)
        {
            if (!isAllSet)
            {
                this.changeHangoutPosContainer = new ChangeHangOutPoseRPCContainer
                {
                    posIndex = placeIndex
                };
                return;
            }
            if (contactedCarProperties != null)
            {
                HangoutPlayer prevPlayer = contactedCarProperties.GetHangOutPropertiesAt(currentHangoutPlace);
                prevPlayer.MaintainConnectedObjectState(true);

                currentHangoutPlace = placeIndex;

                HangoutPlayer props = contactedCarProperties.GetHangOutPropertiesAt(placeIndex);
                if (props == null)
                {
                    props = contactedCarProperties.GetHangOutPropertiesAt(0);
                }

                SetPositionAccordingToHangoutState(props);
            }
        }

        [PunRPC]
        void ReceivePlayerState(PlayerControlType controlState, bool isInHangoutMode, int carActorId)
        {
            contactedCarProperties = MultiplayerGameManager.Instance.GetCar(MultiplayerGameManager.Instance.GetPhotonCar(carActorId));
            this.playerControlType = controlState;
            this.isInHangoutMode = isInHangoutMode;

            SetState();
        }

        [PunRPC]
        void RequestPlayerState(int actorId)
        {
            SendPlayerStateToSpecific(MultiplayerGameManager.Instance.GetPhotonPlayer(actorId));
        }

        [PunRPC]
        void RecieveContactCarRpc(int carActorId)
        {
            contactedCarProperties = MultiplayerGameManager.Instance.GetCar(MultiplayerGameManager.Instance.GetPhotonCar(carActorId));
        }

        [PunRPC]
        void InitializePlayerProperties(string data)
        {
        }

        [PunRPC]
        void SetDrivingMode(int carOwnerActorId, bool hangOutState)
        {
            if (!isAllSet)
            {
                this.driveModeRPCContainer = new SetDriveModeRPCContainer
                {
                    carOwnerActorId = carOwnerActorId,
                    hangOutState = hangOutState
                };
                return;
            }

            contactedCarProperties = MultiplayerGameManager.Instance.GetCar(MultiplayerGameManager.Instance.GetPhotonCar(carOwnerActorId));
            playerControlType = PlayerControlType.Driving;
            isInHangoutMode = hangOutState;

            if (client == null)
            {
                client = GetComponent<NetworkCharacterClient>();
                client.Initialize(this);
            }
            client.SetDrivingMode(hangOutState);

            if (!hangOutState)
            {
                ikHandler.SetForDrivingMode(contactedCarProperties.leftSteerHandPositioner, contactedCarProperties.rightSteerHandPositioner, contactedCarProperties.leftFeetPositioner, contactedCarProperties.rightFeetPositioner);
            }
            else
            {
                HangoutPlayer hangoutProps = contactedCarProperties.GetNextHangOutPlace();
                if (hangoutProps == null)
                {
                    hangoutProps = contactedCarProperties.hangoutSlots[0];
                }
                int index = contactedCarProperties.GetNextHangOutIndex();
                if (index == -1)
                {
                    index = 0;
                }

                ikHandler.SetForDrivingMode(hangoutProps.leftHandPositioner, hangoutProps.rightHandPositioner, hangoutProps.leftFeetPositioner, hangoutProps.rightFeetPositioner);
                ikHandler.ChangeHangoutModeType(hangoutProps.animationTrigger, hangoutProps.hangoutModeStatePresenter, hangoutProps.leftHandPositioner, hangoutProps.rightHandPositioner, hangoutProps.leftFeetPositioner, hangoutProps.rightFeetPositioner);
                contactedCarProperties.SetHangOutState(index, this, true);
            }
        }

        [PunRPC]
        void SetFreeRoamModeRpc(bool isRunning, bool isHangout, int carId)
        {
            if (!isAllSet)
            {
                this.freeRoamModeRPCContainer = new SetFreeRoamModeRPCContainer
                {
                    hangOutState = isHangout,
                    isRunning = isRunning
                };
                return;
            }
            if (contactedCarProperties == null)
            {
                contactedCarProperties = MultiplayerGameManager.Instance.GetCar(MultiplayerGameManager.Instance.GetPhotonCar(carId));
            }

            CarDoorController door = contactedCarProperties.driverSideDoor;
            if (isHangout)
            {
                door = contactedCarProperties.rightSideDoor;

                if (contactedCarProperties != null)
                {
                    contactedCarProperties.SetHangOutState(0, null);
                }
            }
            playerControlType = PlayerControlType.FreeRoam;
            if (client == null)
            {
                client = GetComponent<NetworkCharacterClient>();
                client.Initialize(this);
            }
            client.SetFreeRoamMode();

            if (contactedCarProperties != null)
            {
                contactedCarProperties.SetHangOutState(0, null);
            }

            ikHandler.SetForFreeRoam(door, 0, isHangout);

            this.isInHangoutMode = false;
        }

       [PunRPC]
        void OpenDoor(bool isLeft)
        {
            if (contactedCarProperties != null)
            {
                CarDoorController door = isLeft ? contactedCarProperties.driverSideDoor : contactedCarProperties.rightSideDoor;
                if (ikHandler != null && door != null)
                {
                    ikHandler.OpenCarDoorAnimation(isLeft, door);
                }
            }
        }

        #endregion
    }
}
