/*
 * Runs the same character for local play with no networking: there are no ownership checks,
 * streaming or RPCs, and the agent is always driven on this machine. It wanders to random points
 * around the attached shop, and after FireOnRestaurent it runs screaming toward a point for 30
 * seconds. While isWaiterCall is set, it turns toward waiterTargetRotation within 1.5 units. On
 * first arrival within 0.25 units it raises its own static menu event with the stored chair.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using StarterAssets;
using Photon.Pun;
using UnityEngine.SceneManagement;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public partial class WaiterInteractorOffline : MonoBehaviour
    {
        /// <summary>
        /// Public, and no line of this class sets it; while it is true, wandering is skipped and
        /// the facing and arrival checks run.
        /// </summary>
        public bool isWaiterCall = false;
        public NavMeshAgent m_CachedAgent;
        public Animator thisAnimator;
        public MinMaxRange randomRadius;
        public MinMaxRange randomTimeout;
        public Transform attachedShop;
        private Vector3 target, screamingDestination, waiterTargetPos;
        Quaternion targetRot;
        Quaternion waiterTargetRotation;
        ChairConfig customerChair = null;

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
                if (m_CachedAgent == null)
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
            // Disabled in Awake, the component gets no Start or Update calls in multiplayer games.
            // This mirrors the networked class, which disables itself in Local games.
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                this.enabled = false;
                return;
            }
            
            else
            {
                // Outside multiplayer, the Photon view components are destroyed, so the object
                // carries no network view.
                if (GetComponent<PhotonAnimatorView>())
                {
                    Destroy(GetComponent<PhotonAnimatorView>());
                }

                if (GetComponent<PhotonView>())
                {
                    Destroy(GetComponent<PhotonView>());
                }
            }
        }
        private void Start()
        {
            // Wandering starts at once, with no master-client check.
            StartCoroutine(SetRandomPos());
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
            CalculateAnimationMovement();

            if (isInScreemingMode)
            {
                // Screaming re-targets the agent every frame at speed 6; otherwise it walks at 2.
                thisAgent.SetDestination(screamingDestination);
                thisAgent.speed = 6.0f;
                IsReachedAtScreamingPoint();
            }
            else
            {
                thisAgent.speed = 2.0f;
                thisAnimator.SetBool("IsScreaming", false);
            }

            CheckWaiterRotation();
            IsWaiterReachedAtPoint();
        }

        public void CalculateAnimationMovement()
        {
            if (isInScreemingMode)
            {
                // Velocity is normalized, so straight-ahead Forward is 0.3 when walking and 1.5
                // when screaming, whatever the actual speed.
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
            // Each pass waits a random timeout and then restarts itself, so wandering continues
            // for the life of the component.
            yield return new WaitForSeconds(Random.Range(randomTimeout.min, randomTimeout.max));
            // x and z are drawn from randomRadius in the shop's local space. For example, (3, 0,
            // -2) goes through attachedShop.TransformPoint, so the shop's rotation and scale
            // apply.
            target = new Vector3(Random.Range(randomRadius.min, randomRadius.max), 0.0f, Random.Range(randomRadius.min, randomRadius.max));
            if (thisAgent != null && attachedShop != null && !isWaiterCall && !isInScreemingMode)
            {
                // An agent found within two units of the world origin is moved to 1.25 units above
                // the shop before its destination is set.
                if (Vector3.Distance(Vector3.zero, transform.position) < 2.0f)
                    transform.position = attachedShop.position + (Vector3.up * 1.25f);

                thisAgent.SetDestination(attachedShop.TransformPoint(target));
            }

            StartCoroutine(SetRandomPos());
        }


        public void FireOnRestaurent(Vector3 screamTargetPostion)
        {
            Debug.Log("Some One Fire In Restaurent");
            // The guard means a second call while screaming does not restart the 30-second timer
            // or replay the sound.
            if (!isInScreemingMode)
            {
                isInScreemingMode = true;
                screamingDestination = screamTargetPostion;
                GetComponent<StudioEventEmitter>().Play();
                StartCoroutine(ScreamingModeBehaviour());
            }
        }

        IEnumerator ScreamingModeBehaviour()
        {
            yield return new WaitForSeconds(30.0f);
            // Once the flag clears, Update sets speed back to 2 and turns off the IsScreaming
            // animator bool.
            isInScreemingMode = false;
        }


        void CheckWaiterRotation()
        {
            if (isWaiterCall)
            {
                if (CheckWaiterIsInMinRange())
                {
                    // Agent rotation is switched off so the agent does not overwrite the slerp
                    // toward waiterTargetRotation.
                    thisAgent.updateRotation = false;
                    var lookRotation = waiterTargetRotation;
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 3.0f);
                }
            }
        }

        bool CheckWaiterIsInMinRange()
        {
            if (Vector3.Distance(transform.position, waiterTargetPos) < 1.5f)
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
                // Arrival needs 0.25 units, tighter than the 1.5-unit range that starts the turn
                // toward the target pose.
                if (Vector3.Distance(transform.position, waiterTargetPos) < 0.25f)
                {
                    // The latch makes the menu event fire only on the first frame of arrival, and
                    // only when a chair is stored.
                    if (isWaiterReached == false)
                    {
                        reachedTime = Time.time;

                        if (customerChair != null)
                        {
                            RaiseOnWaiterShowMenu(customerChair);
                        }
                    }

                    isWaiterReached = true;
                }
            }
        }

        private void IsReachedAtScreamingPoint()
        {
            // The target takes the waiter's own height, so only horizontal distance is compared
            // against 1.5 units.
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
    }
}
