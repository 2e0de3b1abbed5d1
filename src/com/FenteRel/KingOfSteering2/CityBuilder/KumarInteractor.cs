/*
 * Drives a pedestrian that wanders around its attached shop in a Photon multiplayer session, with
 * the master client doing all the simulation. On the master, SetRandomPos keeps handing the
 * NavMeshAgent random points near the shop. Update feeds the agent's velocity into the Animator,
 * and OnPhotonSerializeView streams the resulting position and yaw. Other clients turn off their
 * agent and ease their transform toward the streamed values in DoMovement. FireOnRestaurent puts
 * the master's copy into a 30-second screaming mode: the agent runs faster to a given point and
 * plays a scream animation once it arrives. Ownership and the wander loop move to whichever client
 * becomes master.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using TorveVel.Templates;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.AI;
using Photon.Realtime;
using Random = UnityEngine.Random;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public partial class KumarInteractor : MonoBehaviourPunCallbacks,IPunObservable
    {
        public NavMeshAgent m_CachedAgent;
        public Animator thisAnimator;
        /// <summary>
        /// randomRadius bounds each local x and z offset from the shop, and randomTimeout bounds
        /// the wait in seconds between new destinations.
        /// </summary>
        public MinMaxRange randomRadius,randomTimeout;
        public Transform attachedShop;
        /// <summary>
        /// targetPos and targeteulerAngles hold the last state received over the network, and only
        /// DoMovement reads them, on non-master clients.
        /// </summary>
        private Vector3 target, targetPos, targeteulerAngles, screamingDestination;
        Quaternion targetRot;
        bool isInScreemingMode;
        /// <summary>
        /// Scale for sending floats as ints: 1000 keeps three decimals, so 12.3456 is sent as 12345
        /// and read back as 12.345.
        /// </summary>
        float floatPrecisionToSend=1000;
        public NavMeshAgent thisAgent
        {
            get
            {
                if (m_CachedAgent == null)
                {
                    m_CachedAgent = GetComponent<NavMeshAgent>();
                }
                return m_CachedAgent;
            }
        }
        void Awake()
        {
            // In a local game this component is disabled here, so its Start and Update never run.
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                enabled = false;
            }
            // Seeds the rotation target with the starting pose, because only yaw is received later
            // and x and z keep these values.
            targeteulerAngles = transform.eulerAngles;
        }
        void Start()
        {
            if (PhotonNetwork.IsMasterClient)
            {
                photonView.TransferOwnership(PhotonNetwork.MasterClient);
                StartCoroutine(SetRandomPos());
            }
            else
            {
                // Non-master copies are placed by the network stream, so their agent is turned off
                // and does not move the transform itself.
                thisAgent.enabled = false;
            }
        }
        void OnTriggerEnter(Collider col)
        {
            if (col.GetComponent<PlayerControlNetwork>())
            {
                thisAnimator.SetTrigger("Salute");
            }
        }

        public void OnSaluteOver()
        {
        }
        void Update()
        {
            if (photonView != null)
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    CalculateAnimationMovement();
                    if (isInScreemingMode)
                    {
                        thisAgent.SetDestination(screamingDestination);
                        // Screaming mode runs at speed 6 instead of the normal 2, and the
                        // destination is reapplied every frame.
                        thisAgent.speed = 6;

                        IsReachedAtScreamingPoint();
                    }
                    else
                    {
                        thisAgent.speed = 2;
                        thisAnimator.SetBool("IsScreaming", false);
                    }
                }
                else
                {
                    DoMovement();
                }
            }

          
        }
        public override void OnMasterClientSwitched(Photon.Realtime.Player newMasterClient)
        {
            if (photonView != null)
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    // The new master takes ownership so that its OnPhotonSerializeView becomes the
                    // writer.
                    photonView.TransferOwnership(PhotonNetwork.MasterClient);
                }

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
            // With t = deltaTime * 8, each frame at 60 fps closes about 13% of the remaining gap,
            // so the copy catches up smoothly instead of snapping.
            transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * 8);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(targeteulerAngles), Time.deltaTime * 8);
        }
        public void CalculateAnimationMovement()
        {

            if (isInScreemingMode)
            {
                // Velocity is turned into local space and normalized, so Forward is 0.3 when
                // walking straight ahead, 1.5 (0.3 * 5) when screaming, and 0 when standing still.
                thisAnimator.SetFloat("Forward", transform.InverseTransformDirection(thisAgent.velocity).normalized.z * 0.3f * 5);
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
            yield return new WaitForSeconds(Random.Range(randomTimeout.min, randomTimeout.max));
            // Both axes share the same range, so with -5..5 the offset might be (3, 0, -2); it is
            // a point local to the shop, which TransformPoint below turns into world space.
            target = new Vector3(Random.Range(randomRadius.min, randomRadius.max), 0, Random.Range(randomRadius.min,randomRadius.max));
            if (thisAgent != null && attachedShop!=null && !isInScreemingMode)
            {
                // A pedestrian still within 2 units of the world origin is treated as not yet
                // placed and is moved 1.25 units above the shop before it gets a path.
                if (Vector3.Distance(Vector3.zero, transform.position) < 2)
                {
                    transform.position = attachedShop.position + Vector3.up * 1.25f;
                }

                thisAgent.SetDestination(attachedShop.TransformPoint(target));
            }
            // Each run starts the next one and then ends, so one wait-and-pick loop keeps going.
            StartCoroutine(SetRandomPos());
        }
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                // Sends x, y and z, then yaw, as scaled ints, and the reading branch must take
                // them back in this same order.
                stream.SendNext((int)(transform.position.x * floatPrecisionToSend));
                stream.SendNext((int)(transform.position.y * floatPrecisionToSend));
                stream.SendNext((int)(transform.position.z * floatPrecisionToSend));

                stream.SendNext((int)(transform.eulerAngles.y * floatPrecisionToSend));
            }
            else
            {
                // The int cast drops digits past the third decimal, and the values become targets
                // for DoMovement rather than being applied directly.
                targetPos.x = (int)stream.ReceiveNext() / floatPrecisionToSend;
                targetPos.y = (int)stream.ReceiveNext() / floatPrecisionToSend;
                targetPos.z = (int)stream.ReceiveNext() / floatPrecisionToSend;

                targeteulerAngles.y = (int)stream.ReceiveNext() / floatPrecisionToSend;
            }
        }

        public void FireOnRestaurent(Vector3 screamTargetPostion)
        {
            Debug.Log("Some One Fire In Restaurent");
            if (!isInScreemingMode)
            {
                // The flag makes a second call do nothing, so it cannot restart the timer or the
                // sound while a scream is running.
                isInScreemingMode = true;
                screamingDestination = screamTargetPostion;

                GetComponent<FMODUnity.StudioEventEmitter>().Play();
                StartCoroutine(ScreamingModeBehaviour());
            }
        }
        IEnumerator ScreamingModeBehaviour()
        {
            yield return new WaitForSeconds(30);
            isInScreemingMode = false;
        }
        void IsReachedAtScreamingPoint()
        {
            Vector3 ownpos = screamingDestination;
            // Height is ignored, so the 1.5-unit arrival test measures only horizontal distance.
            ownpos.y = transform.position.y;

            if (isInScreemingMode && Vector3.Distance(transform.position, ownpos) < 1.5f)
            {
                thisAnimator.SetBool("IsScreaming", true);
            }
            else
            {
                thisAnimator.SetBool("IsScreaming", false);
            }
        }
    }
}
