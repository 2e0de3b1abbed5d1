/*
 * Poses a character's Animator with inverse kinematics and fires its triggers for getting into and
 * out of cars, driving or hanging out, ground poses, drinking, saluting and picking up shop items.
 * Callers set mode flags and target transforms through the public methods, and OnAnimatorIK reads
 * them on each IK pass to place the hands, feet and head gaze. handLerpTime is shared: door
 * reaches and item pickups both ramp it, and any method that starts a new reach sets it back to
 * zero. Item pickups are sent to other clients as JSON; receivers look up the shop through
 * GameManager and then spawn and animate the item.
 */
using System.Collections;



using UnityEngine;

using Photon.Pun;
using Newtonsoft.Json;
using com.FenteRel.KingOfSteering2.CityBuilder;

namespace com.FenteRel.KingOfSteering2
{



    public partial class NetworkIKHandler : MonoBehaviourPunCallbacks
    {
        //inspector elements

        public Animator thisAnimator;



        //for IK's

        public Transform headTarget;

        /// <summary>
        /// Evaluated over pickup progress from 0 to 1 to give the right-hand IK weight.
        /// </summary>
        public AnimationCurve itemPickCurve;



        /// <summary>
        /// A picked-up item is parented here halfway through the pickup.
        /// </summary>
        public Transform rightHandTarget;

        /// <summary>
        /// Ground poses use only the x and z of these foot targets and take their height from the
        /// character root.
        /// </summary>
        public Transform leftFeetTarget;

        public Transform rightFeetTarget;



        /// <summary>
        /// Together with a non-null leftHandPositioner, this turns on the full seated pose in
        /// OnAnimatorIK.
        /// </summary>
        public bool isDriving = false;

        /// <summary>
        /// The positioners are replaced by SetIkReferences and SetHandTarget. In the seated block,
        /// all four must be set once leftHandPositioner is set.
        /// </summary>
        public Transform leftHandPositioner;

        public Transform rightHandPositioner;

        public Transform leftFeetPositioner;

        public Transform rightFeetPositioner;





        private bool driverSideSeating;

        private CarDoorController door;

        private bool _isCarDoorIK = false;

        /// <summary>
        /// Points to the door's outer target when getting in and to its inner target when getting
        /// out.
        /// </summary>
        private Transform doorIKtarget;

        private AvatarIKGoal handGoal;

        /// <summary>
        /// Set by both free-roam exits, cleared only by StopInteration, and reported by
        /// GetCarOutAnimationStatus.
        /// </summary>
        private bool isCarOutRunning = false;



        private bool isHandTarget = false;

        /// <summary>
        /// While true, OnAnimatorIK skips the foot and seated IK and drives only the right-hand
        /// reach.
        /// </summary>
        private bool isPickupRunning = false;

        /// <summary>
        /// Holds the last item received by PickUpItemRPC until the shop lookup calls back.
        /// </summary>
        private ItemKeeper pickupItemInfo;
        private GameObject pickedUpItem;
        private Vector3 pickItemPosition;



        /// <summary>
        /// GetLayerIndex returns -1 for a layer name the controller does not have.
        /// </summary>
        private int mainAnimationLayerIndex;

        private int randomAnimationLayerIndex;

        private int saluteAnimationLayerIndex;

        private int drinkAnimationLayerIndex;

        /// <summary>
        /// Set once a ground-pose layer has reached full weight, and cleared when going back to
        /// Idle.
        /// </summary>
        private bool wantFeetIk = false;

        /// <summary>
        /// Used as an IK weight. A door reach adds deltaTime times 5 per pass, so at 60 fps it
        /// reaches 1 after 12 passes, about 0.2 s.
        /// </summary>
        private float handLerpTime = 0;



        public bool isCarDoorIK

        {

            get { return _isCarDoorIK; }

            set { _isCarDoorIK = value; }

        }





        /// <summary>
        /// The salute and drink layers are set to full weight once here, so their animations show
        /// whenever their triggers fire.
        /// </summary>
        private void Start()

        {

            thisAnimator = GetComponent<Animator>();

            mainAnimationLayerIndex = thisAnimator.GetLayerIndex("Base Layer");



            randomAnimationLayerIndex = thisAnimator.GetLayerIndex("RandomAnimations");



            saluteAnimationLayerIndex = thisAnimator.GetLayerIndex("Salute");



            drinkAnimationLayerIndex = thisAnimator.GetLayerIndex("Drink");



            thisAnimator.SetLayerWeight(saluteAnimationLayerIndex, 1.0f);

            thisAnimator.SetLayerWeight(drinkAnimationLayerIndex, 1.0f);



        }



        /// <summary>
        /// Full-path hash of the Driving state, compared against layer 0 in IsDrivingRunning.
        /// </summary>
        static int drivingState = Animator.StringToHash("Base Layer.Driving");



        /// <summary>
        /// The blocks run in order, and a later one overrides an earlier one for the same goal
        /// within a pass. A door reach overrides the seated hand IK, and drinking or saluting,
        /// checked last, always frees the right hand.
        /// </summary>
        private void OnAnimatorIK()

        {

            if (isPickupRunning)

            {



                // During a pickup, only the right hand is steered, with its weight taken from the
                // pickup curve.
                thisAnimator.SetIKPosition(AvatarIKGoal.RightHand, pickItemPosition);

                thisAnimator.SetIKPositionWeight(AvatarIKGoal.RightHand, handLerpTime);



            }

            else

            {



                if (wantFeetIk)

                {

                    // The left foot is placed 0.1 above the root and the right foot at root
                    // height.
                    thisAnimator.SetIKPosition(AvatarIKGoal.LeftFoot, new Vector3(leftFeetTarget.position.x, transform.position.y + .1f, leftFeetTarget.position.z));

                    thisAnimator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);



                    thisAnimator.SetIKPosition(AvatarIKGoal.RightFoot, new Vector3(rightFeetTarget.position.x, transform.position.y, rightFeetTarget.position.z));

                    thisAnimator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);



                }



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





                    thisAnimator.SetLookAtPosition(headTarget.position);

                    // While the Driving state is playing, look weight drops to 0.25, so the head
                    // turns only slightly toward headTarget.
                    if (!IsDrivingRunning())

                        thisAnimator.SetLookAtWeight(1);

                    else

                        thisAnimator.SetLookAtWeight(.25f);


                }

                else

                    thisAnimator.SetLookAtWeight(0);



            }





            // The weight ramps from zero after each reset, so the hand moves smoothly onto the
            // door instead of snapping to it.
            if (isCarDoorIK && doorIKtarget != null)

            {

                handLerpTime += Time.deltaTime * 5;

                thisAnimator.SetIKPosition(handGoal, doorIKtarget.position);

                thisAnimator.SetIKPositionWeight(handGoal, handLerpTime);



            }



            // This pins both hands at full weight, even though it also advances handLerpTime.
            if (isHandTarget && leftHandPositioner != null)

            {

                handLerpTime += Time.deltaTime * 5;

                thisAnimator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandPositioner.position);

                thisAnimator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);



                thisAnimator.SetIKPosition(AvatarIKGoal.RightHand, rightHandPositioner.position);

                thisAnimator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);



            }


            // Zeroing the right hand's weights lets the drink or salute layer animate that hand
            // freely.
            if(isDrinking || isSaluting)
            {
                thisAnimator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0); 
                thisAnimator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0); 
            }

            


        }




        /// <summary>
        /// The drink and salute flags set here stay true until OnDrinkOver or OnSaluteOver clears
        /// them.
        /// </summary>
        public void PlayPlayerAnimation(PlayerAnimationTypes type)
        {
            if(type == PlayerAnimationTypes.Drink)
            {
                isDrinking = true; 
            }

            else if(type == PlayerAnimationTypes.Salute)
            {
                isSaluting = true; 
            }
          

            // Pending ground-pose triggers are cleared first, so a queued sit or lie trigger
            // cannot fire after the new one.
            thisAnimator.ResetTrigger(GetAnimationTriggerString(PlayerAnimationTypes.LieOnGround));
            thisAnimator.ResetTrigger(GetAnimationTriggerString(PlayerAnimationTypes.SitOnGround));
            // Idle, and any type without its own case, maps to the "Idel" trigger.
            thisAnimator.SetTrigger(GetAnimationTriggerString(type));



            // Idle waits 1.5 s and then fades the random layer from 1 to 0 over 0.25 s. Sit and
            // lie fade that layer from 0 to 1 over 0.2 s, and 1.5 s later they turn on foot IK.
            if (type == PlayerAnimationTypes.Idle)
            {
                // Stopping all coroutines also ends a running item pickup, so its state is
                // reset here.
                StopAllCoroutines();
                handLerpTime = 0;
                isPickupRunning = false;
                StartCoroutine(AnimateLayerToNormal(.25f, 1.5f));
                wantFeetIk = false;

            }
            else if (type == PlayerAnimationTypes.LieOnGround || type == PlayerAnimationTypes.SitOnGround)

                StartCoroutine(AnimateLayerWeight(randomAnimationLayerIndex, 0, 1, .2f, 0));







        } 
        /// <summary>
        /// Clears the exit triggers and HangoutMode2, stores the positioners, then fires the given
        /// trigger and sets the pose float to presenter.
        /// </summary>
        public void ChangeHangoutModeType(string triggerProperties, int presenter, Transform lhp, Transform rhp, Transform lfp, Transform rfp)
        {
            thisAnimator.ResetTrigger("FreeRoam");
            thisAnimator.ResetTrigger("FreeRoamRightSide");
            thisAnimator.ResetTrigger("HangoutMode2");

            SetIkReferences(lhp, rhp, lfp, rfp);

            thisAnimator.SetTrigger(triggerProperties);
            thisAnimator.SetFloat("CurrentHangoutModeState", presenter);

        }

        /// <summary>
        /// Stores the positioners and fires Driving. OnAnimatorIK uses them only after isDriving or
        /// isHandTarget is set.
        /// </summary>
        public void SetForHangoutMode(Transform lhp, Transform rhp, Transform lfp, Transform rfp)
        {

            SetIkReferences(lhp, rhp, lfp, rfp);



            thisAnimator.ResetTrigger("FreeRoam");

            thisAnimator.ResetTrigger("FreeRoamRightSide");

            thisAnimator.SetTrigger("Driving");


        }




        /// <summary>
        /// Turns the seated IK and the hand pinning on or off together.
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



        /// <summary>
        /// Checks only layer 0's current state, so other layers do not affect the result.
        /// </summary>
        public bool IsDrivingRunning()

        {

            return thisAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash.Equals(drivingState);

        }



        public void SetForDrivingMode(Transform lhp, Transform rhp, Transform lfp, Transform rfp)

        {



            SetIkReferences(lhp, rhp, lfp, rfp);



            thisAnimator.ResetTrigger("FreeRoam");

            thisAnimator.ResetTrigger("FreeRoamRightSide");
           
            thisAnimator.SetTrigger("Driving");


        }



        /// <summary>
        /// Starts a door exit. attachedDoor is read at once, so it must not be null. The reach goes
        /// to the door's inner target with the left hand, or with the right hand in hangout mode.
        /// </summary>
        public void SetForFreeRoam(CarDoorController attachedDoor, float doorOpenTime = 0, bool isInHangoutMode = false)

        {

            door = attachedDoor;

            doorIKtarget = attachedDoor.innerTarget;

            isCarDoorIK = true;

            isCarOutRunning = true;

            isDriving = false;



            handLerpTime = 0;



            // In hangout mode, Driving fires with HangoutMode2 cleared, in the same call as the
            // right-side exit trigger.
            if (isInHangoutMode)

            {

                thisAnimator.ResetTrigger("HangoutMode2");
                thisAnimator.SetTrigger("Driving");

            }



            handGoal = AvatarIKGoal.LeftHand;



            if (isInHangoutMode)

                handGoal = AvatarIKGoal.RightHand;



            if (isInHangoutMode == false)

                thisAnimator.SetTrigger("FreeRoam");

            else

                thisAnimator.SetTrigger("FreeRoamRightSide");





            if (door != null)

            {

                // A doorOpenTime of zero selects the OpenDoor overload without a time.
                if (doorOpenTime != 0)

                    door.OpenDoor(doorOpenTime);

                else

                    door.OpenDoor();



            }





        }



        /// <summary>
        /// A jumping exit: the door is stored but no door reach runs and the door is not opened.
        /// </summary>
        public void SetForFreeRoamRunning(CarDoorController attachedDoor)

        {

            door = attachedDoor;

            doorIKtarget = attachedDoor.innerTarget;

            isCarDoorIK = false;

            isCarOutRunning = true;

            isDriving = false;



            handLerpTime = 0;



            handGoal = AvatarIKGoal.LeftHand;



            thisAnimator.SetTrigger("FreeRoamJump");

        }



        /// <summary>
        /// Fires Driving and then FreeRoam in the same call, and clears HangoutMode2 first.
        /// </summary>
        public void StopDrivingMode(float speed = 0)

        {

            isDriving = false;
            thisAnimator.ResetTrigger("HangoutMode2");
            thisAnimator.SetTrigger("Driving");
            thisAnimator.SetTrigger("FreeRoam");  

        }



        /// <summary>
        /// Switches from the door reach to the seated pose.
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
        /// Starts getting in: the reach goes to the door's outer target, using the left hand on the
        /// driver's side and the right hand otherwise.
        /// </summary>
        public void OpenCarDoorAnimation(bool isLeft, CarDoorController attachedDoor)

        {

            driverSideSeating = isLeft;

            door = attachedDoor;

            doorIKtarget = attachedDoor.outerTarget;

            isCarDoorIK = true;

            handLerpTime = 0;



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
        /// Clears all three interaction flags, which is the only place isCarOutRunning is reset.
        /// </summary>
        public void StopInteration()

        {

            isDriving = false;

            isCarDoorIK = false;

            isCarOutRunning = false;



        }



        public void OpenPhysicalDoor()

        {



            if (door != null)

            {

                door.OpenDoor();



            }



        }



        public void ClosePhysicalDoor()

        {

            if (door != null)

            {

                door.CloseDoor();



            }



        }



        public void StopCarDoorHandIK()

        {

            isCarDoorIK = false;

        }

       
        /// <summary>
        /// Needs door from an earlier call, since innerTarget is read without a check. The ramp
        /// restarts from zero.
        /// </summary>
        public void ChangeIkHandTargetToCloseDoor()
        {

            isCarDoorIK = true;
            
            doorIKtarget = door.innerTarget;
            handLerpTime = 0;
        }



        /// <summary>
        /// Restarts the reach toward the outer target and closes the door, if one is stored.
        /// </summary>
        public void ChangeIkHandTargetToOpenDoor()
        {

            isCarDoorIK = true;
            
            handLerpTime = 0;

            if (door != null)
            {
                doorIKtarget = door.outerTarget;
                door.CloseDoor();

            }
        }





        /// <summary>
        /// These trigger calls are skipped when no Animator is assigned.
        /// </summary>
        public void SetStabbed()

        {

            if (thisAnimator != null)

                thisAnimator.SetTrigger("TakenDown");

        }





        public void GetStabbed()

        {

            if (thisAnimator != null)

                thisAnimator.SetTrigger("TakeDown");

        }



        /// <summary>
        /// Runs on receiving clients: it drops any held item, spawns the item at
        /// pickupItemInfo.packIndex from the shop, and animates the pickup from where it spawned.
        /// </summary>
        private void OnGetShopCallBack(ShopDetails shop)

        {

            if (pickedUpItem != null)

            {

                Destroy(pickedUpItem);

            }



            GameObject sItem = shop.InstantiateNetworkItem(pickupItemInfo.packIndex);



            pickedUpItem = sItem;



            pickItemPosition = pickedUpItem.transform.position;

            StartCoroutine(AnimateShopItemPick());

        }



        void SetIkReferences(Transform lhp, Transform rhp, Transform lfp, Transform rfp)
        {



            leftHandPositioner = lhp;

            rightHandPositioner = rhp;

            leftFeetPositioner = lfp;

            rightFeetPositioner = rfp;



        }



        /// <summary>
        /// The rate is about 3, so progress reaches 1 in about a third of a second. At 60 fps, each
        /// frame adds 0.05, and the item snaps to the hand on frame 11, when progress first passes
        /// 0.5.
        /// </summary>
        IEnumerator AnimateShopItemPick()

        {

            float rate = 1f / .33333f;

            float i = 0.0f;

            bool spawned = false;



            isPickupRunning = true;

            handLerpTime = 0; 



            // The loop ends early if the item is destroyed, for example by OnDrinkOver.
            while (pickedUpItem != null && i < 1f)

            {

                i += rate * Time.deltaTime;

                handLerpTime = itemPickCurve.Evaluate(i);



                if (i > .5f && spawned == false)

                {

                    spawned = true;

                    pickedUpItem.transform.SetParent(rightHandTarget);

                    pickedUpItem.transform.localPosition = Vector3.zero;

                    pickedUpItem.transform.localRotation = Quaternion.identity;



                }



                yield return null;



            }



            handLerpTime = 0;
            isPickupRunning = false;



        }



        /// <summary>
        /// Mathf.Lerp clamps its factor, so the last step lands exactly on weight 0 even when i
        /// passes 1.
        /// </summary>
        IEnumerator AnimateLayerToNormal(float transitionTime, float waitTime = 0)

        {

            float rate = 1f / transitionTime;

            float i = 0.0f;

            yield return new WaitForSeconds(waitTime);

            while (i < 1)

            {

                i += rate * Time.deltaTime;

                thisAnimator.SetLayerWeight(randomAnimationLayerIndex, Mathf.Lerp(1, 0, i)); 

                yield return null;

            }

            yield return new WaitForSeconds(1.5f);

            wantFeetIk = false;

        }



        /// <summary>
        /// For example, a 0.2 s transition gives a rate of 5, so the weight reaches its target
        /// after about 0.2 s of frames.
        /// </summary>
        IEnumerator AnimateLayerWeight(int layer, float fromweight, int toWeight, float transitionTime, float waitTime = 0)

        {

            float rate = 1f / transitionTime;

            float i = 0.0f;

            yield return new WaitForSeconds(waitTime);

            while (i < 1)

            {

                i += rate * Time.deltaTime;

                thisAnimator.SetLayerWeight(layer, Mathf.Lerp(fromweight, toWeight, i));

                yield return null;

            }

            yield return new WaitForSeconds(1.5f);



            // Foot IK turns on only when fading to a positive weight. Because the Idle path stops
            // all coroutines, this line never runs after the player returns to Idle.
            if (toWeight > 0)

                wantFeetIk = true;

        }



        string GetAnimationTriggerString(PlayerAnimationTypes type)

        {

            switch (type)

            {



                case PlayerAnimationTypes.SitOnGround:

                    return "SitOnGround";



                case PlayerAnimationTypes.LieOnGround:

                    return "LieOnGround";



                case PlayerAnimationTypes.Salute:

                    return "Salute";



                case PlayerAnimationTypes.Drink:

                    return "Drink";





                default:

                    return "Idel";

            }

        }




        bool isSaluting = false;   

        bool isDrinking = false; 

        public void OnDrinkOver()
        {
            if(pickedUpItem != null)
            {
                Destroy(pickedUpItem);
            }

            isDrinking = false; 
        }

        public void OnSaluteOver()
        {
            isSaluting = false; 
        }


        public void SetHandTarget(Transform lht, Transform rht)
        {
            handLerpTime = 0;

            leftHandPositioner = lht;
            rightHandPositioner = rht;
        }
       

        /// <summary>
        /// Runs on the local side: it replaces any held item, animates the given object into the
        /// hand, then sends the item to the other clients.
        /// </summary>
        public void PickupItem(ItemKeeper itemInfo, GameObject shopItem)
        {
            if (pickedUpItem != null)
            {
                Destroy(pickedUpItem);
            }

            pickedUpItem = shopItem;



            pickItemPosition = pickedUpItem.transform.position;
            StartCoroutine(AnimateShopItemPick());

            SendPickupItem(itemInfo);

        }

        /// <summary>
        /// Drinking needs a held item, and OnDrinkOver destroys that item.
        /// </summary>
        public bool CanUserDrink()
        {
            return pickedUpItem != null; 
        }

        public bool CanSalute()
        {
            return !isDrinking && !isSaluting;  
        }

      



        public void SendPickupItem(ItemKeeper item)
        {
            // RpcTarget.Others leaves out the sender, which has already animated the pickup
            // itself.
            photonView.RPC("PickUpItemRPC", RpcTarget.Others, JsonConvert.SerializeObject(item));
           
        }

        [PunRPC]
        public void PickUpItemRPC(string data)
        {
            // Receivers store the item first, because the shop callback reads it later.
            pickupItemInfo = JsonConvert.DeserializeObject<ItemKeeper>(data);
            GameManager.RaiseOnGetShopWithId(pickupItemInfo.shopId, OnGetShopCallBack);

        }






    }



    /// <summary>
    /// Sent as JSON through Newtonsoft; receivers use shopId to find the shop and packIndex to
    /// spawn the item.
    /// </summary>
    [System.Serializable]

    public class ItemKeeper
    {

        public int shopId;
        public string packId;
        public int packIndex;

    }


}
