/*
 * Runs the shop pedestrian of KumarInteractor without networking. It wanders to random points
 * around its shop with a NavMeshAgent, drives the Animator from the agent's velocity, and switches
 * to a 30-second screaming run when FireOnRestaurent is called. Nothing is synced, so every step
 * runs locally each frame with no ownership checks. In multiplayer it disables itself, and
 * otherwise it removes the object's Photon view components.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using TorveVel.Templates;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.AI;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public partial class KumarInteractorOffline : MonoBehaviour
    {
        public NavMeshAgent m_CachedAgent;
        public Animator thisAnimator;
        /// <summary>
        /// Bounds for the random local offset around the shop and for the wait in seconds between
        /// destinations.
        /// </summary>
        public MinMaxRange randomRadius, randomTimeout;
        public Transform attachedShop;
        private Vector3 target, screamingDestination;
        Quaternion targetRot;
        bool isInScreemingMode;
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
            // In multiplayer sessions this component is disabled, so Start never runs and the
            // wander loop is not started.
            if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
            {
                enabled = false;
            }
            else
            {
                // Outside multiplayer the Photon components are removed, and each one is checked
                // first so objects without it are left unchanged.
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
        void Start()
        {
            // Here the wander loop starts with no master check, because this instance is the only
            // one simulating.
            StartCoroutine(SetRandomPos());
        }
        void OnTriggerEnter(Collider col)
        {
            
            // Only a collider carrying PlayerControl triggers the salute here, where the networked
            // class checks for PlayerControlNetwork.
            if (col.GetComponent<PlayerControl>())
            {
                thisAnimator.SetTrigger("Salute");
            }
        }

        public void OnSaluteOver()
        {
        }
        void Update()
        {
            CalculateAnimationMovement();
            if (isInScreemingMode)
            {
                // The screaming destination is reapplied every frame at speed 6, and leaving the
                // mode drops back to speed 2 and clears IsScreaming.
                thisAgent.SetDestination(screamingDestination);
                thisAgent.speed = 6;

                IsReachedAtScreamingPoint();
            }
            else
            {
                thisAgent.speed = 2;
                thisAnimator.SetBool("IsScreaming", false);
            }
        }
        public void CalculateAnimationMovement()
        {

            if (isInScreemingMode)
            {
                // Forward is the normalized local z of the velocity times 0.3, or times 1.5 while
                // screaming, and Turn is the local x.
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
            target = new Vector3(Random.Range(randomRadius.min, randomRadius.max), 0, Random.Range(randomRadius.min,randomRadius.max));
            if (thisAgent != null && attachedShop != null && !isInScreemingMode)
            {
                // A pedestrian still within 2 units of the world origin has not been placed yet,
                // so it is lifted 1.25 units above the shop.
                if (Vector3.Distance(Vector3.zero, transform.position) < 2)
                {
                    transform.position = attachedShop.position + Vector3.up * 1.25f;
                }

                // The random offset is in the shop's local space, so the wander area follows the
                // shop's position, rotation and scale.
                thisAgent.SetDestination(attachedShop.TransformPoint(target));
            }
            // Restarts itself after each pick, so a new destination follows every wait.
            StartCoroutine(SetRandomPos());
        }

        public void FireOnRestaurent(Vector3 screamTargetPostion)
        {
            Debug.Log("Some One Fire In Restaurent");
            if (!isInScreemingMode)
            {
                // Further calls are ignored until ScreamingModeBehaviour clears the flag 30
                // seconds later.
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
            ownpos.y = transform.position.y;

            // y is copied from the pedestrian, so only horizontal distance counts toward the
            // 1.5-unit arrival radius.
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
