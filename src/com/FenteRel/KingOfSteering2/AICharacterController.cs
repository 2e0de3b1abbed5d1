/*
 * Drives an on-foot chaser with a CharacterController toward a target player. While isChasing is
 * set, Update turns and runs it toward the target. Once it is within minDistance, it either stabs
 * the target (when within 1 unit and the target allows it) or slows to a stop. The
 * PlayerControl.togglePlayerControl event switches between chasing (player on foot) and idle
 * (player driving) and retargets the chaser. A coroutine started on enable records once per second
 * whether the target is beyond maxPoliceInvadeDistance, which callers read through GetInvadeState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using TorveVel.Templates.CarConfigurations;

namespace com.FenteRel.KingOfSteering2
{
    [RequireComponent(typeof(CharacterController))]
    public partial class AICharacterController : MonoBehaviour
    {
        /// <summary>
        /// Set in Start from the game manager's player, and later replaced by SetTarget or
        /// StartChasing.
        /// </summary>
        public Transform target;
        public float maxSpeed;
        /// <summary>
        /// Easing rate for run speed and the animator's forward value; deceleration uses half of
        /// it.
        /// </summary>
        public float runDamping = 5f;
        /// <summary>
        /// Beyond this distance the chaser runs; within it, it stabs or slows down.
        /// </summary>
        public float minDistance;
        /// <summary>
        /// Downward speed passed to SimpleMove whenever the controller is not grounded.
        /// </summary>
        public float gravity;

        public Animator aiAnimator;

        public PlayerCarInteractionControl playerAnimationControl;
        
        private PlayerControl targetPlayer;
        private Transform thisTransform;
        private CharacterController thisController;

        private bool isChasing;

        /// <summary>
        /// Loop condition for PursuitInvadeChecker; clearing it ends the check after the current
        /// wait.
        /// </summary>
        private bool canChasePlayer = false;

        public float maxPoliceInvadeDistance = 500;

        private bool isTargetOutOfRange;
        private Vector3 m_GroundNormal;
        
        // AnimateIt Function Variables
        float m_TurnAmount;
        /// <summary>
        /// Smoothed 0..1 running amount fed to the animator's "Forward" parameter.
        /// </summary>
        float m_ForwardAmount;

        private void Start()
        {
            // Target must be set before Init, because Init takes the PlayerControl from it.
            target = GameManager.Instance.player.transform;
            Init();
        }

        private void Update()
        {
            if (isChasing)
            {
                float currentDistance = GetDistance();

                if (currentDistance>minDistance)
                {
                    ProcessMovement();
                }
                else
                {
                    // The stab needs a distance below 1 unit no matter what minDistance is, and
                    // the target player must accept it.
                    if (currentDistance<1f && targetPlayer.CanVictimAbleToStab())
                    {
                        StabVictim();  
                    }
                    else
                    {
                        // Eases speed toward zero at half damping. With runDamping 5 and a 0.02 s
                        // frame, each frame keeps 95% of the speed.
                        gainRunSpeed = Mathf.Lerp(gainRunSpeed,0,Time.deltaTime * runDamping*0.5f);
                        thisController.SimpleMove(thisTransform.forward*gainRunSpeed);
                        ProvideAnimatorValues(false);
                    }
                }
                UpdateAnimator();
            }

            // Runs whether or not chasing, so an idle chaser still settles to the ground.
            MaintainGroundDistance();
        }

        /// <summary>
        /// Resets the range flags and starts a new checker on every enable.
        /// </summary>
        private void OnEnable()
        {
            PlayerControl.togglePlayerControl += PlayerControl_togglePlayerControl;
            isTargetOutOfRange = false;
            canChasePlayer = true;
            StartCoroutine(PursuitInvadeChecker());
            
        }

        private void OnDisable()
        {
            PlayerControl.togglePlayerControl -= PlayerControl_togglePlayerControl;
        }

        public void SetTarget(PlayerControl player)
        {
            this.targetPlayer = player;
            this.target = player.transform;
        }

        /// <summary>
        /// Passing a transform replaces only target; targetPlayer, used for the stab check, stays
        /// as it was.
        /// </summary>
        public void StartChasing(Transform target = null)
        {
            if (target != null)
            {
                this.target = target;
            }

            isChasing = true;
        }

        public void StopChasing()
        {
            isChasing = false;
        }

        /// <summary>
        /// Reflects the last periodic check, so it can lag by up to a second, and it is false for
        /// the first 5 seconds after enabling.
        /// </summary>
        public bool GetInvadeState()
        {
            return isTargetOutOfRange;
        }

        /// <summary>
        /// Stops the checker before deactivating the object, then detaches it from its parent.
        /// </summary>
        public void DisableChasing()
        {
            canChasePlayer = false;
            isTargetOutOfRange = true;
            StopAllCoroutines();
            gameObject.SetActive(false);
            transform.SetParent(null);
        }

        /// <summary>
        /// Restores the flags only; it does not restart PursuitInvadeChecker, which only OnEnable
        /// starts.
        /// </summary>
        void EnableChasing()
        {
            canChasePlayer = true;
            isTargetOutOfRange = false;
        }

        void CheckForPursuitInvade()
        {
            // The comparison is strict, so a target exactly at maxPoliceInvadeDistance counts as
            // in range.
            if (GetDistanceFromTarget() > maxPoliceInvadeDistance)
            {
                isTargetOutOfRange = true;
            }
            else
            {
                isTargetOutOfRange = false;
            }
        }

        float GetDistanceFromTarget()
        {
            return Vector3.Distance(transform.position, target.position);
        }


        private void SetReadyForChase()
        {
            isChasing = true;
        }

        private void SetReadyForDrive()
        {
            isChasing = false;
        }
        
        // Switches between chasing and driving when the player control changes
        public void PlayerControl_togglePlayerControl(PlayerControlType control, CarPropertyAssigner contactCar, PlayerControl player)
        {
            playerAnimationControl.ToggleDrivingMode(control);
            
            SetTarget(player);
            
            if (control == PlayerControlType.Driving)
            {
                SetReadyForDrive();
            }
            else
            {
                SetReadyForChase();
            }
        }

        private void StabVictim()
        {
            // Clearing isChasing makes the takedown fire once; chasing resumes only through
            // StartChasing or a later toggle.
            aiAnimator.SetTrigger("TakeDown");
            targetPlayer.GetStabbed();
            isChasing = false;
        }

        // Initialize Player Component and Character Controller
        private void Init()
        {
            // Left null if the target has no PlayerControl, which the stab check in Update then
            // relies on.
            targetPlayer = target.GetComponent<PlayerControl>();
            thisTransform = this.transform;
            thisController = GetComponent<CharacterController>();
        }

        /// <summary>
        /// Rotation is updated before moving, so the controller moves along the freshly turned
        /// forward.
        /// </summary>
        private void ProcessMovement()
        {
            // Set rotation 
            MaintainRotation(GetMoveableDirection());

            // set character controller velocity along character's forward 
            MoveForward();

            ProvideAnimatorValues(true);
        }

        private Vector3 GetDirection()
        {
            // Includes the vertical offset; the rotation step uses only the x and z parts.
            return (target.position - thisTransform.position).normalized;
        }

        // Check Surroundings
        private float GetDistance()
        {
            return Vector3.Distance(target.position, thisTransform.position);
        }


        // Check Moveable direction
        private bool CanMoveToDirection(Vector3 direction, float step)
        {
            if (Physics.Raycast(thisTransform.position, direction, step))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// If a 1-unit ray toward the target hits something, the chaser tries its right side. If
        /// that is also blocked it heads left and slightly back, otherwise right and slightly back.
        /// Those vectors are not normalized, but only their horizontal angle is used for turning.
        /// </summary>
        private Vector3 GetMoveableDirection()
        {
            Vector3 moveableDirection = Vector3.zero;
            
            moveableDirection = GetDirection();
            
            if (!CanMoveToDirection(moveableDirection, 1f))
            {
                if (!CanMoveToDirection(thisTransform.right, 1f))
                {
                    moveableDirection = (-thisTransform.right) + (-thisTransform.forward * 0.5f);
                }
                else
                {
                    moveableDirection = (thisTransform.right) + (-thisTransform.forward * 0.5f);
                }
            }
            
            return moveableDirection;
        }

        //turns Character towards the movement axis
        private void MaintainRotation(Vector3 movementAxis)
        {
            //get move axis 
            Vector3 moveAxis = movementAxis;
            // get direction direction along the move axis
            float targetAngle = Mathf.Atan2(moveAxis.x, moveAxis.z) * Mathf.Rad2Deg;
            // rotate transform towards the direction we are facing with the speed.
            thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation,Quaternion.AngleAxis(targetAngle,Vector3.up),Time.deltaTime * 5f);  
        }

        /// <summary>
        /// Shared by MoveForward and the slow-down branch, so speed carries over smoothly between
        /// them.
        /// </summary>
        private float gainRunSpeed;
        
        private void MoveForward()
        {
            // Approaches maxSpeed exponentially. For example, with maxSpeed 6, runDamping 5 and a
            // 0.016 s frame, the first frame reaches 0.48.
            gainRunSpeed = Mathf.Lerp(gainRunSpeed,maxSpeed,Time.deltaTime * runDamping);
            thisController.SimpleMove(thisTransform.forward * gainRunSpeed);
        }

        private void MaintainGroundDistance()
        {
            if (!thisController.isGrounded)
            {
                thisController.SimpleMove(Vector3.down * gravity);
            }
        }

        private void ProvideAnimatorValues(bool isRunning)
        {
            if (isRunning)
            {
                // Uses the controller's actual speed relative to maxSpeed, so a blocked chaser
                // animates slower even at full gainRunSpeed.
                m_ForwardAmount =
                    Mathf.Lerp(m_ForwardAmount, thisController.velocity.magnitude / maxSpeed,
                        Time.deltaTime * runDamping);
            }
            else
            {
                m_ForwardAmount = Mathf.Lerp(m_ForwardAmount, 0f, Time.deltaTime * runDamping);
            }
        }

        private void UpdateAnimator()
        {
            aiAnimator.SetFloat("Forward", m_ForwardAmount, 0.01f, Time.deltaTime);
        }

        // Helpers 
        void CheckGroundStatus()
        {
            RaycastHit hitInfo;

            if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, 3f))
            {
                m_GroundNormal = hitInfo.normal;
            }
            else
            {
                m_GroundNormal = Vector3.up;
            }
        }


        /// <summary>
        /// Waits 5 s after enabling, then checks every second while canChasePlayer holds.
        /// </summary>
        private IEnumerator PursuitInvadeChecker()
        {
            yield return new WaitForSeconds(5);
            while (canChasePlayer)
            {
                yield return new WaitForSeconds(1);
                CheckForPursuitInvade();
            }
        }
    }
}
