/*
 * Drives a humanoid Animator's triggers, layer weights and IK for getting into and out of cars,
 * idling, ground poses, saluting and holding weapons. Public methods set flags and target
 * transforms; OnAnimatorIK reads them each IK pass in a fixed order, so a later block overrides an
 * earlier one for the same goal. Driving, hand targets and weapon IK all share leftHandPositioner,
 * so setting one changes the others. Callers poll GetDriveStatus and GetCarOutAnimationStatus,
 * whose flags are changed by StartInteraction and StopInteration. A coroutine keeps re-blending
 * "IdleBlend" toward a random target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class IKHandler : MonoBehaviour
    {
        public Animator thisAnimator;

        public Transform leftFeetTarget, rightFeetTarget;

        public float idleBlending;

        /// <summary>
        /// True while seated; drives hand and feet IK and is what GetDriveStatus returns.
        /// </summary>
        internal bool isDriving = false;

        /// <summary>
        /// Full-path hash compared with layer 0's current state in IsDrivingRunning.
        /// </summary>
        private static int drivingState = Animator.StringToHash("Base Layer.Driving");
        /// <summary>
        /// Shared by driving, hand-target and weapon IK; any setter replaces what the others left.
        /// </summary>
        private Transform leftHandPositioner, rightHandPositioner, leftFeetPositioner, rightFeetPositioner;

        private bool driverSideSeating;

        private CarDoorController door;
        /// <summary>
        /// Door reach IK; doorIKtarget and handGoal choose the target and the hand.
        /// </summary>
        private bool isCarDoorIK = false;
        private Transform doorIKtarget;
        private AvatarIKGoal handGoal = AvatarIKGoal.LeftHand;
        /// <summary>
        /// Raised by SetForFreeRoam and SetForFreeRoamRunning and cleared only by StopInteration.
        /// </summary>
        private bool isCarOutRunning = false;
        private bool isHandTarget = false;

        /// <summary>
        /// Looked up by name in Start; Animator.GetLayerIndex returns -1 for a missing layer.
        /// </summary>
        private int mainAnimationLayerIndex = 0;
        private int randomAnimationLayerIndex = 0;
        private int saluteAnimationLayerIndex = 0;
        private int drinkAnimationLayerIndex = 0;

        private bool isSaluting = false;

        /// <summary>
        /// Turned on after a ground pose layer reaches full weight and turned off after the fade
        /// back to normal.
        /// </summary>
        private bool wantFeetIk = false;
        internal bool weaponIK = false;

        void Start()
        {
            thisAnimator = GetComponent<Animator>();

            mainAnimationLayerIndex = thisAnimator.GetLayerIndex("Base Layer");
            randomAnimationLayerIndex = thisAnimator.GetLayerIndex("RandomAnimations");
            saluteAnimationLayerIndex = thisAnimator.GetLayerIndex("Salute");
            drinkAnimationLayerIndex = thisAnimator.GetLayerIndex("Drink");
            // Salute and drink layers stay at full weight from the start.
            thisAnimator.SetLayerWeight(saluteAnimationLayerIndex, 1f);
            thisAnimator.SetLayerWeight(drinkAnimationLayerIndex, 1f);

            // The string form is used so OnCrossArmEnd can stop and restart it by name.
            StartCoroutine("IdleBlending", 1);
        }

        void OnAnimatorIK()
        {
            if (wantFeetIk)
            {
                // Feet keep the targets' x and z but take their height from the character root,
                // the left foot 0.1 higher.
                thisAnimator.SetIKPosition(AvatarIKGoal.LeftFoot, new Vector3(leftFeetTarget.position.x, this.transform.position.y + 0.1f, leftFeetTarget.position.z));
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
                thisAnimator.SetIKPosition(AvatarIKGoal.RightFoot, new Vector3(rightFeetTarget.position.x, this.transform.position.y, rightFeetTarget.position.z));
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);
            }

            // Only leftHandPositioner is null-checked, yet the right hand and both feet
            // positioners are used too, so all four must be set together.
            if (isDriving && leftHandPositioner != null)
            {
                thisAnimator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPositioner.position);
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);

                thisAnimator.SetIKPosition(AvatarIKGoal.RightHand, rightHandPositioner.position);
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);

                thisAnimator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandPositioner.rotation);
                thisAnimator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);

                thisAnimator.SetIKRotation(AvatarIKGoal.RightHand, rightHandPositioner.rotation);
                thisAnimator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);

                thisAnimator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFeetPositioner.position);
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
                thisAnimator.SetIKPosition(AvatarIKGoal.RightFoot, rightFeetPositioner.position);
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);
            }

            if (isCarDoorIK)
            {
                // Weight grows by 5 per second: at 60 fps each pass adds about 0.083, reaching 1
                // after about 0.2 s. Each door retarget resets it to 0.
                handLerpTime += Time.deltaTime * 5;
                thisAnimator.SetIKPosition(handGoal, doorIKtarget.position);
                thisAnimator.SetIKPositionWeight(handGoal, handLerpTime);
            }

            if (isHandTarget && leftHandPositioner != null)
            {
                handLerpTime += Time.deltaTime * 5;
                thisAnimator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPositioner.position);
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);

                thisAnimator.SetIKPosition(AvatarIKGoal.RightHand, rightHandPositioner.position);
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);
            }

            // Runs after the hand blocks, so it zeroes right-hand weight they just set and lets
            // the salute animation move that hand.
            if (isSaluting)
            {
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
                thisAnimator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
            }

            // Last block, so a weapon's left-hand target overrides the driving or hand-target left
            // hand.
            if (weaponIK)
            {
                if (leftHandPositioner != null)
                {
                    thisAnimator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPositioner.position);
                    thisAnimator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandPositioner.rotation);
                    thisAnimator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
                    thisAnimator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
                }
            }
        }

        #region Public Section

        #region Animation

        public void PlayPlayerAnimation(PlayerAnimationTypes type)
        {
            // Unity's overloaded == makes a destroyed component compare equal to null, so calls on
            // a destroyed handler return here.
            if (this == null) return;

            if (type == PlayerAnimationTypes.Salute)
            {
                isSaluting = true;
            }

            if (thisAnimator != null)
            {
                // Both ground-pose triggers are cleared before setting the new one, so a pending
                // one can't fire afterwards.
                thisAnimator.ResetTrigger(GetAnimationTriggerString(PlayerAnimationTypes.LieOnGround));
                thisAnimator.ResetTrigger(GetAnimationTriggerString(PlayerAnimationTypes.SitOnGround));
                thisAnimator.SetTrigger(GetAnimationTriggerString(type));

                if ((type == PlayerAnimationTypes.Idle))
                {
                    // Also stops the IdleBlending loop, which restarts only through OnCrossArmEnd.
                    StopAllCoroutines();
                    StartCoroutine(AnimateLayerToNormal(0.25f, 1.5f));
                    wantFeetIk = false;
                }
                else if (type == PlayerAnimationTypes.LieOnGround || type == PlayerAnimationTypes.SitOnGround)
                {
                    // Fades the random layer from 0 to 1 over 0.2 s; AnimateLayerWeight then turns
                    // feet IK on.
                    StartCoroutine(AnimateLayerWeight(randomAnimationLayerIndex, 0, 1, 0.2f));
                }
            }
        }

        #endregion

        #region HANGOUT

        /// <summary>
        /// Driving IK and hand-target IK are switched together.
        /// </summary>
        public void StartDrivingTargets(bool state)
        {
            isDriving = state;
            isHandTarget = state;
        }

        public void ResetPlayer()
        {
            thisAnimator.SetTrigger("Idel");
        }

        public bool IsDrivingRunning()
        {
            // Checks layer 0 only.
            return thisAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash.Equals(drivingState);
        }

        /// <summary>
        /// Stores all four targets and fires the "Driving" trigger; SetDrivingIK stores the same
        /// targets without a trigger.
        /// </summary>
        public void SetForDrivingMode(Transform lhp, Transform rhp, Transform lfp, Transform rfp)
        {
            leftHandPositioner = lhp;
            rightHandPositioner = rhp;
            leftFeetPositioner = lfp;
            rightFeetPositioner = rfp;
            thisAnimator.SetTrigger("Driving");
        }

        public void SetForHangOutMode(Transform lhp, Transform rhp, Transform lfp, Transform rfp)
        {
            leftHandPositioner = lhp;
            rightHandPositioner = rhp;
            leftFeetPositioner = lfp;
            rightFeetPositioner = rfp;
            thisAnimator.SetTrigger("Driving");
        }

        public void SetDrivingIK(Transform lhp, Transform rhp, Transform lfp, Transform rfp)
        {
            leftHandPositioner = lhp;
            rightHandPositioner = rhp;
            leftFeetPositioner = lfp;
            rightFeetPositioner = rfp;
        }
        #endregion

        #region Free Roam Section

        private float handLerpTime = 0f;  //How much time to reach one hand to another target.

        /// <summary>
        /// Both branches open the door, with 0 when doorOpenTime is 0. Door reach uses the inner
        /// target, and the exit-running flag stays up until StopInteration.
        /// </summary>
        public void SetForFreeRoam(CarDoorController attachedDoor, float doorOpenTime = 0)
        {
            door = attachedDoor;
            doorIKtarget = attachedDoor.innerTarget;
            isCarDoorIK = true;
            isCarOutRunning = true;
            isDriving = false;
            handLerpTime = 0f;

            handGoal = AvatarIKGoal.LeftHand;

            thisAnimator.SetTrigger("FreeRoam");

            if (doorOpenTime != 0)
            {
                door.OpenDoor(doorOpenTime);
            }
            else
            {
                door.OpenDoor(0);
            }
        }

        /// <summary>
        /// Like SetForFreeRoam but with no door reach IK and no door opening, and it fires
        /// "FreeRoamJump".
        /// </summary>
        public void SetForFreeRoamRunning(CarDoorController attachedDoor)
        {
            door = attachedDoor;
            doorIKtarget = attachedDoor.innerTarget;
            isCarDoorIK = false;
            isCarOutRunning = true;
            isDriving = false;
            handLerpTime = 0f;

            handGoal = AvatarIKGoal.LeftHand;

            thisAnimator.SetTrigger("FreeRoamJump");
        }

        public void StopDrivingMode(float speed = 0f)
        {
            isDriving = false;
            thisAnimator.SetTrigger("FreeRoam");
        }

        /// <summary>
        /// Setting isDriving ends the wait loop in GarageCharacter's car-entry coroutine.
        /// </summary>
        public void StartInteraction()
        {
            isDriving = true;
            isCarDoorIK = false;
        }

        public bool GetDriveStatus()
        {
            return isDriving;
        }

        public void ResetValues()
        {
            thisAnimator.SetFloat("Forward", 0);
            isCarDoorIK = false;
        }

        /// <summary>
        /// Reaches for the door's outer target; isLeft chooses both the entry trigger and the
        /// reaching hand.
        /// </summary>
        public void OpenCarDoorAnimation(bool isLeft, CarDoorController attachedDoor)
        {
            driverSideSeating = isLeft;
            door = attachedDoor;
            doorIKtarget = attachedDoor.outerTarget;
            isCarDoorIK = true;
            handLerpTime = 0f;
            if (driverSideSeating)
            {
                thisAnimator.SetTrigger("GetInCarLeft");
                handGoal = AvatarIKGoal.LeftHand;
            }
            else
            {
                thisAnimator.SetTrigger("GetInCarRight");
                handGoal = AvatarIKGoal.RightHand;
            }
        }

        public bool GetCarOutAnimationStatus()
        {
            return isCarOutRunning;
        }

        /// <summary>
        /// Clears all three flags; this is what ends a caller's wait on GetCarOutAnimationStatus.
        /// </summary>
        public void StopInteration()
        {
            isDriving = false;
            isCarDoorIK = false;
            isCarOutRunning = false;
        }

        public void OpenPhysicalDoor()
        {
            door.OpenDoor(0f);
        }

        public void ClosePhysicalDoor()
        {
            door.CloseDoor();
        }

        public void StopCarDoorHandIK()
        {
            isCarDoorIK = false;
        }

        /// <summary>
        /// Switches reach to the inner target and restarts the weight ramp from 0.
        /// </summary>
        public void ChangeIkHandTargetToCloseDoor()
        {
            isCarDoorIK = true;
            doorIKtarget = door.innerTarget;
            handLerpTime = 0f;
        }

        /// <summary>
        /// Switches reach back to the outer target, restarts the ramp and closes the door.
        /// </summary>
        public void ChangeIkHandTargetToOpenDoor()
        {
            isCarDoorIK = true;
            doorIKtarget = door.outerTarget;
            handLerpTime = 0f;
            door.CloseDoor();
        }

        #endregion

        public void SetStabbed()
        {
            thisAnimator.SetTrigger("TakenDown");
        }

        public void GetStabbed()
        {
            thisAnimator.SetTrigger("TakeDown");
        }

        /// <summary>
        /// Restarts the shared ramp and replaces both hand targets, including any weapon left-hand
        /// target.
        /// </summary>
        public void SetHandTarget(Transform lht, Transform rht)
        {
            handLerpTime = 0f;
            leftHandPositioner = lht;
            rightHandPositioner = rht;
        }

        public void OnDrinkOver()
        {

        }

        public void OnSaluteOver()
        {
            isSaluting = false;
        }

        /// <summary>
        /// Puts the "Weapons" layer at full weight and cross-fades there to stateName over 0.1 s. A
        /// null leftHand leaves weapon IK without a left-hand target.
        /// </summary>
        public void SetWeaponIK(Transform leftHand, string stateName)
        {
            thisAnimator.SetLayerWeight(thisAnimator.GetLayerIndex("Weapons"), 1);
            thisAnimator.CrossFade(Animator.StringToHash(stateName), 0.1f, thisAnimator.GetLayerIndex("Weapons"));
            leftHandPositioner = leftHand;
            weaponIK = true;
        }

        public void ResetWeaponIK()
        {
            thisAnimator.SetLayerWeight(thisAnimator.GetLayerIndex("Weapons"), 0);
            thisAnimator.CrossFade(Animator.StringToHash("Null"), 0.1f, thisAnimator.GetLayerIndex("Weapons"));
            weaponIK = false;
            // Nulling the shared target also turns off the driving and hand-target blocks until a
            // new target is set.
            leftHandPositioner = null;
        }

        #endregion

        #region Private Section

        /// <summary>
        /// Types not listed, Idle among them, map to "Idel".
        /// </summary>
        private string GetAnimationTriggerString(PlayerAnimationTypes type)
        {
            switch (type)
            {
                case PlayerAnimationTypes.SitOnGround:
                    {
                        return "SitOnGround";
                    }
                case PlayerAnimationTypes.LieOnGround:
                    {
                        return "LieOnGround";
                    }
                case PlayerAnimationTypes.Salute:
                    {
                        return "Salute";
                    }
                case PlayerAnimationTypes.Drink:
                    {
                        return "Drink";
                    }
            }
            return "Idel";
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// rate = 1/transitionTime, so 0.25 gives 4 per second and a fade of about 0.25 s after
        /// waitTime. Feet IK goes off 1.5 s after the fade.
        /// </summary>
        private IEnumerator AnimateLayerToNormal(float transitionTime, float waitTime = 0f)
        {
            float rate = 1.0f / transitionTime;
            var i = 0.0f;

            yield return new WaitForSeconds(waitTime);

            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                thisAnimator.SetLayerWeight(randomAnimationLayerIndex, Mathf.Lerp(1f, 0f, i));
                yield return 0;
            }
            yield return new WaitForSeconds(1.5f);
            wantFeetIk = false;
        }

        /// <summary>
        /// Feet IK turns on only when the target weight is above 0, 1.5 s after the fade ends.
        /// </summary>
        private IEnumerator AnimateLayerWeight(int layer, float fromweight, int toWeight, float transitionTime, float waitTime = 0)
        {
            float rate = 1.0f / transitionTime;
            var i = 0.0f;

            yield return new WaitForSeconds(waitTime);

            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                thisAnimator.SetLayerWeight(layer, Mathf.Lerp(fromweight, toWeight, i));
                yield return 0;
            }
            yield return new WaitForSeconds(1.5f);
            if (toWeight > 0)
            {
                wantFeetIk = true;
            }
        }

        /// <summary>
        /// Moves "IdleBlend" from its current value at 2 per unscaled second (about 0.5 s,
        /// unaffected by timeScale). It then waits 2–5 s and restarts itself with Random.Range(0,
        /// 2), the int overload, which gives 0 or 1.
        /// </summary>
        private IEnumerator IdleBlending(float toBlend)
        {
            float from = thisAnimator.GetFloat("IdleBlend");
            float i = 0;
            float rate = 2.0f;

            while (i < 1.0f)
            {
                i += rate * Time.unscaledDeltaTime;
                thisAnimator.SetFloat("IdleBlend", Mathf.Lerp(from, toBlend, i));
                yield return 0;
            }
            yield return new WaitForSeconds(Random.Range(2f, 5f));
            StartCoroutine("IdleBlending", Random.Range(0, 2));
        }

        /// <summary>
        /// Restarts the idle loop with target 1, replacing any blend in progress.
        /// </summary>
        public void OnCrossArmEnd()
        {
            StopCoroutine("IdleBlending");
            StartCoroutine("IdleBlending", 1);
        }

        #endregion
    }
}
