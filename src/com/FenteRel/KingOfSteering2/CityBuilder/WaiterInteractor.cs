/*
 * Drives a NavMeshAgent character in networked play, where the master client owns it and does all
 * pathfinding. On the master it wanders to random points around the attached shop. When called it
 * walks to a chair's waiter spot, and after FireOnRestaurent it runs toward a point. Other clients
 * turn their agent off and ease toward the pose streamed by OnPhotonSerializeView. Calls and
 * releases reach every client by RPC. Arriving at a called spot raises a static event with the
 * chair and frees the waiter five seconds later.
 */
using FMODUnity;
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public partial class WaiterInteractor : MonoBehaviourPunCallbacks, IPunObservable
    {
        /// <summary>
        /// Set by WaiterCallRPC and cleared by FreeWaiterRPC. While it is true, wandering is
        /// skipped and the checks for facing and arrival run.
        /// </summary>
        public bool isWaiterCall = false;
        public NavMeshAgent m_CachedAgent;
        public Animator thisAnimator;
        public MinMaxRange randomRadius;
        public MinMaxRange randomTimeout;
        public Transform attachedShop;
        /// <summary>
        /// targetPos and targeteulerAngles hold the last pose received from the owner;
        /// waiterTargetPos is the spot the waiter was called to.
        /// </summary>
        private Vector3 target, targetPos, targeteulerAngles, screamingDestination, waiterTargetPos;
        Quaternion targetRot;
        /// <summary>
        /// The RPC carries only the pose, so this is set only on the client that called CallWaiter,
        /// and only that client raises the menu event.
        /// </summary>
        ChairConfig customerChair = null;
        Quaternion waiterTargetRotation;

        public delegate void OnWaiterShowMenu(ChairConfig chairConfig);
        public static event OnWaiterShowMenu onWaiterShowMenu;
        public static void RaiseOnWaiterShowMenu(ChairConfig chairConfig)
        {
            if (onWaiterShowMenu != null)
                onWaiterShowMenu(chairConfig);
        }

        public NavMeshAgent thisAgent
        {
            get
            {
                if(m_CachedAgent == null)
                {
                    m_CachedAgent = GetComponent<NavMeshAgent>();
                }

                return m_CachedAgent;
            }
        }

        private void OnEnable()
        {
            
        }

        private void Awake()
        {
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                this.enabled = false;
                return;
            }
            // Seeding the remote heading from the current rotation keeps non-owners from turning
            // toward angle zero before the first stream update.
            targeteulerAngles = transform.eulerAngles;
        }
        
        private void Start()
        {
            if (PhotonNetwork.IsMasterClient)
            {
                // The master takes ownership, so its stream writes are the ones other clients
                // follow.
                photonView.TransferOwnership(PhotonNetwork.MasterClient);
                StartCoroutine(SetRandomPos());
            }
            else
            {
                thisAgent.enabled = false;
            }
        }

        private void OnTriggerEnter(Collider col) 
        {
            PlayerControlNetwork m_Target = col.GetComponent<PlayerControlNetwork>();
            if (m_Target != null)
            {
                thisAnimator.SetTrigger("Salute");
            }
        }
        public void OnSaluteOver()
        {
        }

        bool isInScreemingMode = false;

        private void Update()
        {
            if(photonView != null)
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    CalculateAnimationMovement();

                    // In screaming mode the agent is re-targeted every frame at three times
                    // walking speed (6 against 2).
                    if (isInScreemingMode)
                    {
                        thisAgent.SetDestination(screamingDestination);
                        thisAgent.speed = 6.0f;
                        IsReachedAtScreamingPoint();
                    }
                    else
                    {
                        thisAgent.speed = 2.0f;
                        thisAnimator.SetBool("IsScreaming", false);
                    }
                }
                else
                {
                    DoMovement();
                }

                // These run on every client, but the facing check acts only for the owner.
                CheckWaiterRotation();
                IsWaiterReachedAtPoint();
            }
        }

        public override void OnMasterClientSwitched(Player newMasterClient)
        {
            if (photonView != null)
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    photonView.TransferOwnership(PhotonNetwork.MasterClient);
                }

                // The client that has just become master takes over pathfinding and restarts
                // wandering. Every other client stops its coroutines and turns its agent off.
                if (PhotonNetwork.LocalPlayer.IsMasterClient)
                {
                    thisAgent.enabled = true;
                    StartCoroutine(SetRandomPos());
                }
                else
                {
                    StopAllCoroutines();
                    thisAgent.enabled = false;
                }
            }
        }


        public void DoMovement()
        {
            // Each frame closes deltaTime times 8 of the remaining gap, about 13% at 60 fps, so
            // remote copies ease toward the latest received pose instead of snapping.
            transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 8.0f);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(targeteulerAngles), Time.deltaTime * 8.0f);
        }


        public void CalculateAnimationMovement()
        {
            if (isInScreemingMode)
            {
                // The local velocity is normalized, so only direction affects the blend. Moving
                // straight ahead gives Forward 0.3 when walking and 1.5 when screaming, and Turn
                // takes the sideways part.
                thisAnimator.SetFloat("Forward", transform.InverseTransformDirection(thisAgent.velocity).normalized.z * 0.3f * 5.0f);
                thisAnimator.SetFloat("Turn", transform.InverseTransformDirection(thisAgent.velocity).normalized.x);
            }
            else
            {
                thisAnimator.SetFloat("Forward", transform.InverseTransformDirection(thisAgent.velocity).normalized.z * 0.3f);
                thisAnimator.SetFloat("Turn", transform.InverseTransformDirection(thisAgent.velocity).normalized.x);
            }
        }

        IEnumerator SetRandomPos()
        {
            // Each pass waits a random timeout and then starts a fresh copy of itself instead of
            // looping. It keeps going until its coroutines are stopped, even on passes that choose
            // not to move.
            yield return new WaitForSeconds(Random.Range(randomTimeout.min, randomTimeout.max));
            // The offset is in the shop's local space, with x and z each drawn from randomRadius.
            // For example, (3, 0, -2) is three local units along the shop's x axis and two back
            // along its z axis, and the shop's rotation and scale apply.
            target = new Vector3(Random.Range(randomRadius.min, randomRadius.max), 0.0f, Random.Range(randomRadius.min, randomRadius.max));
            if(thisAgent != null && attachedShop != null && !isWaiterCall  && !isInScreemingMode)
            {
                // An agent sitting within two units of the world origin is first moved to 1.25
                // units above the shop, before any destination is set.
                if(Vector3.Distance(Vector3.zero, transform.position) < 2.0f)
                    transform.position = attachedShop.position + (Vector3.up * 1.25f);

                thisAgent.SetDestination(attachedShop.TransformPoint(target));
            }

            StartCoroutine(SetRandomPos());
        }

        public void CallWaiter(ChairConfig c)
        {
            customerChair = c;
            // The chair's waiter pose goes to all clients, including this one, so every copy
            // records the spot and sets its destination.
            photonView.RPC("WaiterCallRPC", RpcTarget.All, c.waiterTarget.position, c.waiterTarget.rotation);
        }

        public void FreeWaiter()
        {
            photonView.RPC("FreeWaiterRPC", RpcTarget.All);
        }

        public void FireOnRestaurent(Vector3 screamTargetPostion)
        {
            Debug.Log("Some One Fire In Restaurent");
            if(!isInScreemingMode)
            {
                // The flag guards the whole block, so repeated calls while screaming neither
                // restart the 30-second timer nor replay the sound.
                isInScreemingMode = true;
                screamingDestination = screamTargetPostion;
                GetComponent<StudioEventEmitter>().Play();
                StartCoroutine(ScreamingModeBehaviour());
            }
        }

        IEnumerator ScreamingModeBehaviour()
        {
            yield return new WaitForSeconds(30.0f);
            isInScreemingMode = false;
        }


        /// <summary>
        /// Position and yaw travel as integers scaled by 1000, which keeps three decimals: x =
        /// 12.3456 is sent as 12345 and read back as 12.345.
        /// </summary>
        float floatPrecisionToSend = 1000;
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                //Send Data

                stream.SendNext((int)(this.transform.position.x * floatPrecisionToSend));
                stream.SendNext((int)(this.transform.position.y * floatPrecisionToSend));
                stream.SendNext((int)(this.transform.position.z * floatPrecisionToSend));
                // Only yaw is sent; the receiver keeps its other two euler angles at the values
                // seeded in Awake.
                stream.SendNext((int)(this.transform.eulerAngles.y * floatPrecisionToSend));
            }
            else
            {
                //Receive Data

                targetPos.x = ((int)stream.ReceiveNext()) / floatPrecisionToSend;
                targetPos.y = ((int)stream.ReceiveNext()) / floatPrecisionToSend;
                targetPos.z = ((int)stream.ReceiveNext()) / floatPrecisionToSend;
                targeteulerAngles.y = ((int)stream.ReceiveNext()) / floatPrecisionToSend;
            }
        }

        void CheckWaiterRotation()
        {
            if (isWaiterCall)
            {
                if (photonView.IsMine)
                {
                    if (CheckWaiterIsInMinRange())
                    {
                        // Agent rotation is switched off so the agent does not overwrite the slerp
                        // toward the chair's pose; FreeWaiterRPC turns it back on.
                        thisAgent.updateRotation = false;
                        var lookRotation = waiterTargetRotation;

                        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, lookRotation, Time.deltaTime * 3.0f);
                    }
                }
            }
        }

        bool CheckWaiterIsInMinRange()
        {
            if(Vector3.Distance(transform.position, waiterTargetPos) < 1.5f)
            {
                return true;
            }
            return false;
        }

        float reachedTime;
        bool isWaiterReached = false;
        private void IsWaiterReachedAtPoint()
        {
            if (isWaiterCall)
            {
                // Arrival uses a 0.25-unit radius, tighter than the 1.5-unit range in which the
                // waiter starts turning to face the chair.
                if (Vector3.Distance(transform.position, waiterTargetPos) < 0.25f)
                {
                    // isWaiterReached latches on the first frame of arrival, so the menu event
                    // fires once per call and reachedTime marks the start of the five-second wait.
                    if(isWaiterReached == false)
                    {
                        reachedTime = Time.time;

                        if(customerChair != null)
                        {
                            RaiseOnWaiterShowMenu(customerChair);
                        }
                    }

                    isWaiterReached = true;
                    if(Time.time - reachedTime > 5.0f)
                    {
                        // The release is sent as an RPC, so every copy clears its call state and
                        // restores agent rotation.
                        FreeWaiter();
                    }
                }
            }
        }

        private void IsReachedAtScreamingPoint()
        {
            // Only horizontal distance counts: the destination takes the waiter's own height, so a
            // target above or below still registers within 1.5 units.
            var dif = screamingDestination;
            dif.y = transform.position.y;
            if (this.isInScreemingMode && Vector3.Distance(transform.position, dif) < 1.5f)
            {
                thisAnimator.SetBool("IsScreaming", true);
            }
            else
            {
                thisAnimator.SetBool("IsScreaming", false);
            }
        }
     
        [PunRPC]
        public void WaiterCallRPC(Vector3 targetPos, Quaternion targetRot)
        {
            // Clearing the latch lets the menu event and the five-second release run again for
            // this new call.
            isWaiterReached = false;
            this.waiterTargetPos = targetPos;
            this.waiterTargetRotation = targetRot;
            this.isWaiterCall = true;
            thisAgent.SetDestination(targetPos);
        }


        [PunRPC]
        public void FreeWaiterRPC()
        {
            isWaiterReached = false;
            thisAgent.updateRotation = true;
            this.isWaiterCall = false;
            customerChair = null;
        }

    }
}
