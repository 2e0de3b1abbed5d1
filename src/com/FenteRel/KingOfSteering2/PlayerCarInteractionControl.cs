/*
 * Moves a player character into and out of the attached car's seat. OnEnable subscribes to
 * joystick input and, one second later, ImmediateModeToDrive seats the player in driving mode at
 * once with IK on the wheel and pedals. ToggleDrivingMode then switches modes through coroutines:
 * entering walks to the stand point, turns, opens a door through the IK handler and may slide
 * across from the right side; leaving opens the driver door, turns the player away and moves them
 * out. isSwitchingInProcess stops Update from pinning the player to the seat while a coroutine is
 * moving them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class PlayerCarInteractionControl : MonoBehaviour
    {
        public TorveVel.Templates.CarConfigurations.CarPropertyAssigner attachedCar;
        public IKHandler ikHandler;
        public LayerMask carLayer;
        public float maxDistanceToGetInCar = 5f;
        public AnimationCurve jumpOutOfCarCurve;
        public bool isPoliceCar;

        /// <summary>
        /// Starts true so that Update does not pin the player to the seat before
        /// ImmediateModeToDrive clears it.
        /// </summary>
        private bool isSwitchingInProcess = true;
        private Vector2 movementAxis;
        private PlayerControlType playerControlType;

        /// <summary>
        /// Set only by ImmediateModeToDrive; until then ToggleDrivingMode only records the mode.
        /// </summary>
        private bool isContactWithCar = false;
        private CarTriggerProperties carStandPositioner;
        private bool wantToChangeDirection;
        void Awake()
        {
        }
        private void OnEnable()
        {
            PlayerMovementView.onJoyStickWalkAction += PlayerMovementView_onJoyStickWalkAction;
            // attachedCar and ikHandler must be assigned within this one-second delay, because
            // ImmediateModeToDrive reads both without a null check.
            Invoke(nameof(ImmediateModeToDrive),1f);
        }

        private void OnDisable()
        {
            // Matches the subscription in OnEnable so that enabling the object again does not
            // register the handler twice.
            PlayerMovementView.onJoyStickWalkAction -= PlayerMovementView_onJoyStickWalkAction;
        }
        private void Update()
        {
 
            if (!isSwitchingInProcess && playerControlType == PlayerControlType.Driving)
            {
                ControlInCarMovement();
            }
        }
        private void OnCollisionEnter(Collision col)
        {
            // While a switch is running, touching anything tagged Player sets the flag, and it is
            // never cleared here.
            if (isSwitchingInProcess && col.transform.CompareTag("Player"))
            {
                wantToChangeDirection = true;
            }
        }

        private void OnCollisionStay(Collision col)
        {
            if (isSwitchingInProcess && col.transform.CompareTag("Player"))
            {
                wantToChangeDirection = true;
            }
        }


        public void SetAttachedCar(TorveVel.Templates.CarConfigurations.CarPropertyAssigner car)
        {
            attachedCar = car;
            
        }

        public void SetReadyForDrive()
        {
            if (attachedCar != null)
            {
                SetTriggerProperties();
            }

            isSwitchingInProcess = true;
            StartCoroutine(WaitAndExecuteCarInAnimation());
        }

        public void SetReadyForFreeRoam()
        {
            StartCoroutine(CarRunningOutAnimationHelper());
        }

        public void ToggleDrivingMode(PlayerControlType mode)
        {
            // The stored mode is what the coroutines later pass to the car through
            // PlayerCarInteractionControl_togglePlayerControl.
            playerControlType = mode;
            if (isContactWithCar)
            {
                if (playerControlType == PlayerControlType.FreeRoam)
                {
                    //Free Roam Mode
                    ikHandler.StopCarDoorHandIK();
                    ikHandler.ResetValues();
                    // The player is unparented here, so ControlInCarMovement parents them to the
                    // seat again on its first frame after the next entry.
                    transform.parent = null;
                    attachedCar.transform.GetComponent<global::FenteRel.Extentions.EVP5.EVPAIController>().enabled = false;
                    SetReadyForFreeRoam();
                }
                else if (isContactWithCar)
                {

                    // Any mode other than FreeRoam takes this driving path, and the car's AI
                    // controller component is switched back on.
                    attachedCar.transform.GetComponent<global::FenteRel.Extentions.EVP5.EVPAIController>().enabled = true;
                    ikHandler.ResetValues();
                    SetReadyForDrive();
                }//Driving Mode
            }
        }

        void ImmediateModeToDrive()
        {
            isSwitchingInProcess = false;
            isContactWithCar = true;
            playerControlType = PlayerControlType.Driving;
            // Always the left-side trigger, so the first entry uses the left stand point and its
            // driver-side flag.
            carStandPositioner = attachedCar.leftSideTriggerProperties;
            SetTriggerProperties();
            ikHandler.SetForDrivingMode(attachedCar.leftSteerHandPositioner, attachedCar.rightSteerHandPositioner, attachedCar.leftFeetPositioner, attachedCar.rightFeetPositioner);
            ikHandler.StartInteraction();
            attachedCar.PlayerCarInteractionControl_togglePlayerControl(playerControlType);
            if (isPoliceCar)
            {
                // For a police car the CharacterController stays off while seated; the exit
                // coroutines enable it again.
                GetComponent<CharacterController>().enabled = false;
            }
        }
        void SetTriggerProperties()
        {
            carStandPositioner = attachedCar.leftSideTriggerProperties;
        }

        void ControlInCarMovement()
        {
            if (attachedCar != null && !isSwitchingInProcess)
            {
                // On the first frame the player is parented to the seat hip one unit below it. On
                // later frames the local pose is reset, which keeps the player fixed in the seat
                // while the car moves.
                if (transform.parent == null)
                {
                    transform.SetParent(attachedCar.seatHipPositioner);
                    transform.position = attachedCar.seatHipPositioner.position + Vector3.down;
                    transform.rotation = attachedCar.seatHipPositioner.rotation;
                }
                else
                {
                    transform.localPosition = Vector3.down;
                    transform.localRotation = Quaternion.identity;
                }
            }
        }

        void PlayerMovementView_onJoyStickWalkAction(Vector2 axis)
        {
            movementAxis = axis;
        }

        Vector3 GetMoveDirection(Vector3 direction)
        {
            Vector3 carDirection = Vector3.Dot(transform.position - attachedCar.seatHipPositioner.position, attachedCar.transform.forward) > 0 ? Vector3.forward : Vector3.back;
            return Vector3.back * 10;
        }

        IEnumerator WaitAndExecuteCarInAnimation()
        {
            if(isPoliceCar)
            {
                GetComponent<CharacterController>().enabled = false;
            }
            // The door is opened only after the player has reached the stand point and turned to
            // face it.
            yield return StartCoroutine(MoveToCarInteractionPosition());

            ikHandler.ResetValues();
            CarDoorController door = attachedCar.driverSideDoor;
            if (carStandPositioner != null)
            {
                door = carStandPositioner.isDriverSide ? attachedCar.driverSideDoor : attachedCar.rightSideDoor;
                ikHandler.OpenCarDoorAnimation(carStandPositioner.isDriverSide, door);
            }
            else
            {
                ikHandler.OpenCarDoorAnimation(true, door);

            }
            float elasped = 0;
            // Waits for the IK handler to report drive status, but for no more than about one
            // second of frame time, so a stalled animation cannot block entry.
            while (!ikHandler.GetDriveStatus() && elasped < 1)
            {
                elasped += Time.deltaTime;
                yield return 0;
            }
            ikHandler.SetForDrivingMode(attachedCar.leftSteerHandPositioner, attachedCar.rightSteerHandPositioner, attachedCar.leftFeetPositioner, attachedCar.rightFeetPositioner);
            ikHandler.ResetValues();
            // Entering from a non-driver side adds a slide across to the seat hip.
            if (carStandPositioner != null && !carStandPositioner.isDriverSide)
            {
                yield return StartCoroutine(MoveToDriverSideFromRight());
            }


            // Clearing the flag first lets Update take over the seat pinning on the next frame.
            isSwitchingInProcess = false;
            attachedCar.PlayerCarInteractionControl_togglePlayerControl(playerControlType);
        }

        IEnumerator MoveToDriverSideFromRight()
        {
            // With this speed elapsed reaches 1 after about 0.3 seconds, and Lerp clamps the
            // overshoot on the last frame.
            float speed = 3.3333333f;
            float elapsed = 0;
            Transform targetPosition = attachedCar.seatHipPositioner;
            Vector3 originalPosition = transform.position;
            Quaternion originalRotation = transform.rotation;
            Vector3 originalCarPosition = targetPosition.position + Vector3.down;
            while (elapsed < 1)
            {
                elapsed += speed * Time.deltaTime;
                transform.position = Vector3.Lerp(originalPosition, originalCarPosition, elapsed);
                transform.rotation = Quaternion.Lerp(originalRotation, targetPosition.rotation, elapsed);
                yield return 0;
            }
        }

        IEnumerator MoveToCarInteractionPosition()
        {
            Transform targetPosition;

            if (carStandPositioner == null)
            {
                // With no stand trigger, the player walks straight to the point under the seat
                // hip.
                targetPosition = attachedCar.seatHipPositioner;
            }
            else
            {
                targetPosition = carStandPositioner.standPositioner;
            }

            Vector3 interactableTargetPosition = targetPosition.position;
            // Height is taken from the player, so only horizontal distance counts. The target is
            // read again every frame in case the car moves.
            interactableTargetPosition.y = transform.position.y;
            while (Vector3.Distance(interactableTargetPosition, transform.position) > 0.2f)
            {
                interactableTargetPosition = targetPosition.position;
                interactableTargetPosition.y = transform.position.y;
                // Each frame covers a share of the remaining gap (about 3.3% at 60 fps), so the
                // player slows as they near the point. The loop ends within 0.2 units.
                transform.position = Vector3.Lerp(transform.position, interactableTargetPosition, Time.deltaTime * 2);
                yield return 0;
            }

            // Speed 4 completes the turn toward the target rotation in about 0.25 seconds.
            float speed = 4;
            float elapsed = 0;
            Quaternion playerOriginalRotation = transform.rotation;
            while (elapsed < 1)
            {

                elapsed += speed * Time.deltaTime;
                transform.rotation = Quaternion.Lerp(playerOriginalRotation, targetPosition.rotation, elapsed);
                yield return 0;
            }


        }



        IEnumerator CarOutAnimationHelper()
        {
            CarDoorController door = attachedCar.driverSideDoor;
            // Flattens pitch and roll so the player stands upright. Each frame the car is told the
            // current mode until the IK handler reports that the out animation has finished.
            ikHandler.SetForFreeRoam(door, 0.25f);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            while (!ikHandler.GetCarOutAnimationStatus())
            {
                Vector3 freeRoamPoisition = attachedCar.seatHipPositioner.position;
                if (isPoliceCar)
                {
                    GetComponent<CharacterController>().enabled = true;
                }
                attachedCar.PlayerCarInteractionControl_togglePlayerControl(playerControlType);
                yield return 0;
            }
            isSwitchingInProcess = false;
        }

        IEnumerator CarRunningOutAnimationHelper()
        {
            CarDoorController door = attachedCar.driverSideDoor;
            // The driver door opens with a zero argument and the running IK exit is set on that
            // door, before the player is turned.
            door.OpenDoor(0f);
            ikHandler.SetForFreeRoamRunning(door);
            yield return StartCoroutine(RotatePlayerToCarOut());
            if (isPoliceCar)
            {
                GetComponent<CharacterController>().enabled = true;
            }
            // Started without waiting, so the move outward runs at the same time as the loop
            // below, which repeats the mode to the car each frame until the IK out animation ends.
            StartCoroutine(MovePlayerToCarSeat());
            while (!ikHandler.GetCarOutAnimationStatus())
            {
                Vector3 freeRoamPoisition = attachedCar.seatHipPositioner.position;
                attachedCar.PlayerCarInteractionControl_togglePlayerControl(playerControlType);
                yield return 0;
            }
            isSwitchingInProcess = false;


        }

        IEnumerator MovePlayerToCarSeat()
        {
            float speed = 1;
            float elapsed = 0;
            Vector3 startingLocation = transform.position;
            // The end point is 5 units to the car's left of the seat hip, measured flat and kept
            // at the player's starting height.
            Vector3 extendedCarRight = attachedCar.transform.right * 5;
            extendedCarRight.y = 0;
            Vector3 endingLocation = attachedCar.seatHipPositioner.position - extendedCarRight;
            endingLocation.y = startingLocation.y;
            while (elapsed < 1)
            {
                // Speed 1 gives about one second. Lerping from the current position with a growing
                // t speeds the move up until it lands exactly at the end when elapsed reaches 1.
                elapsed += speed * Time.deltaTime;
                // Joystick input is zeroed every frame so it cannot build up during the scripted
                // move.
                movementAxis = Vector2.zero;
                transform.position = Vector3.Lerp(transform.position, endingLocation, elapsed);
                yield return 0;
            }
        }

        IEnumerator RotatePlayerToCarOut()
        {
            float speed = 5;
            float elapsed = 0;
            Vector3 playerStart = transform.eulerAngles;
            Vector3 playerEnd = playerStart;
            // The target turns the player 120 degrees toward lower yaw with pitch and roll
            // cleared. At speed 5 this takes about 0.2 seconds.
            playerEnd.y -= 120f;
            playerEnd.x = 0;
            playerEnd.z = 0;
            AnimationCurve rotateCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            while (elapsed < 1)
            {
                elapsed += speed * Time.deltaTime;
                // Holds the player one unit below the seat hip while turning, since the player is
                // no longer parented to the car.
                transform.position = attachedCar.seatHipPositioner.position + Vector3.down;
                transform.rotation = Quaternion.Lerp(Quaternion.Euler(playerStart), Quaternion.Euler(playerEnd), elapsed);
                yield return 0;
            }
        }
    }
}
