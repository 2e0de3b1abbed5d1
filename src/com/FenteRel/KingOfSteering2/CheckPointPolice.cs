/*
 * Drives the checkpoint officer once its CheckPoint calls MovePoliceToTarget. The Move coroutine
 * walks it toward the stopped car, halting on frames where a non-trigger obstacle is ahead. After
 * waiting five seconds, MoveBack walks it home, gives the car its control back and disables the
 * checkpoint's collider. Each step snaps height to the road below and turns only around the
 * vertical axis. The static checking event is raised true at the start and false at the end, and
 * isCheckingPlayer holds the same state for the checkpoint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenteRel.Extentions.EVP5;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2 {
    public class CheckPointPolice : MonoBehaviour {

        public Animator policeAnimator;

        /// <summary>
        /// The Check Point Police initial player
        /// </summary>
        public Transform policeInitialPlayer;

        /// <summary>
        /// The Check Point
        /// </summary>
        public CheckPoint checkPoint;

        /// <summary>
        /// The police movement speed
        /// </summary>
        public float walkingSpeed = 1.5f;

        /// <summary>
        /// The obstacle check distance
        /// </summary>
        public float rayCastDistance = 2.5f;

        /// <summary>
        /// The layers that block police movement
        /// </summary>
        public LayerMask mask;

        /// <summary>
        /// The road layer
        /// </summary>
        public LayerMask roadMask;

        public VehicleControllerHelper carController;

        public bool isCheckingPlayer;

        private void Awake() {
            // Layer masks are bit fields, so a Road layer index of 9 would give 1 << 9 = 512.
            roadMask = 1 << LayerMask.NameToLayer("Road");
        }
        // Start is called before the first frame update
        void Start() {
            mask = GameManager.Instance.policeMask;
            SetCarMaskAndTag();
        }

        private void SetCarMaskAndTag() {
            // Tags the first child of this object's parent as PoliceAI and moves it and all its
            // descendants onto the PoliceAI layer.
            var aiCar = base.transform.parent.GetChild(0);
            aiCar.tag = "PoliceAI";
            SetLayerRecursively(aiCar.gameObject, LayerMask.NameToLayer("PoliceAI"));
        }

        private void SetLayerRecursively(GameObject obj, int newLayer) {
            if (null == obj)
                return;

            obj.layer = newLayer;

            foreach (Transform child in obj.transform) {
                if (null == child)
                    continue;
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }

        /// <summary>
        /// Move Police to target
        /// </summary>
        /// <param name="target"></param>
        public void MovePoliceToTarget(Transform target) {
            CheckPoint.RaiseisOnCheckingStart(true);
            isCheckingPlayer = true;
            StartCoroutine("Move", target);
            // The car is copied here because CheckPoint clears its targetCar when the car leaves
            // the trigger, while MoveBack still needs the car to restore control.
            carController = checkPoint.targetCar;

        }

        private bool CanMoveOnDirection(Vector3 direction) {

            // Casts from half a unit up; only a non-trigger hit within rayCastDistance on mask
            // blocks the step, and trigger volumes are ignored.
            Vector3 originPos = transform.position +  Vector3.up * 0.5f;
            
            Debug.DrawLine(originPos, originPos + direction.normalized * rayCastDistance); 
            RaycastHit hit;
            if (Physics.Raycast(originPos, direction.normalized, out hit, rayCastDistance, mask)) {
                if (!hit.collider.isTrigger) {
                    return false;
                }
              
            } 

            return true;
        }

        private System.Collections.IEnumerator Move(Transform target) {
            if (target == null) yield break;

            // Walking ends within 4 units of the target; each frame moves at most walkingSpeed *
            // deltaTime, for example 1.5 * 0.02 = 0.03 units.
            while (Vector3.Distance(target.position, transform.position) > 4) {
                var movementDir = (target.position - transform.position).normalized;
                if (CanMoveOnDirection(movementDir)) {

                    var nextPosition = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * walkingSpeed);

                    policeAnimator.SetFloat("Forward", 0.15f);
                    RaycastHit hit;
                    // Height comes from a downward ray against GameManager's road mask; with no
                    // road below, the height from MoveTowards is kept.
                    if (Physics.Raycast(transform.position, Vector3.down, out hit, 100, GameManager.Instance.roadMask)) {
                        nextPosition.y = hit.point.y;
                    }
                    transform.position = nextPosition;

                    // LookAt is applied, then only its yaw is kept, so the officer does not tilt
                    // toward a target above or below it.
                    var eulerAngles = transform.eulerAngles;
                    transform.LookAt(target);
                    eulerAngles.y = transform.eulerAngles.y;
                    transform.eulerAngles = eulerAngles;
                }
                else {
                    policeAnimator.SetFloat("Forward", 0); ;
                }
                yield return 0;

                // A destroyed target ends the walk without waiting or walking back.
                if (target == null) yield break;
            }

            policeAnimator.SetFloat("Forward", 0);

            yield return new WaitForSeconds(5);

            StartCoroutine("MoveBack", policeInitialPlayer);

        }

        private IEnumerator MoveBack(Transform target) {
            if (target == null) yield break;

            while (Vector3.Distance(target.position, transform.position) > 0.5f) {
                var movementDir = (target.position - transform.position).normalized;
                if (CanMoveOnDirection(movementDir)) {

                    var nextPosition = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * walkingSpeed);

                    policeAnimator.SetFloat("Forward", 0.15f);
                    RaycastHit hit;
                    if (Physics.Raycast(transform.position, Vector3.down, out hit, 100, GameManager.Instance.roadMask)) {
                        nextPosition.y = hit.point.y;
                    }
                    transform.position = nextPosition;

                    var eulerAngles = transform.eulerAngles;
                    transform.LookAt(target);
                    eulerAngles.y = transform.eulerAngles.y;
                    transform.eulerAngles = eulerAngles;
                }
                else {
                    policeAnimator.SetFloat("Forward", 0); ;
                }
                yield return 0;

                if (target == null) yield break;
            }

            // Returning the car's control and disabling the checkpoint collider end the check, so
            // that checkpoint will not stop a car again.
            carController.CanControll = true;
            policeAnimator.SetFloat("Forward", 0);
            transform.localEulerAngles = Vector3.zero;

            checkPoint.checkPointCollider.enabled = false;

            isCheckingPlayer = false;
            CheckPoint.RaiseisOnCheckingStart(false);
        }

        private void OnEnable() {
            transform.localPosition = Vector3.zero;
            RaycastHit hit;
            // On enable the officer resets to its parent's origin. If a Road-tagged surface lies
            // below, the parent is moved onto it and its first child is placed at local (3, 1,
            // -3).
            if (Physics.Raycast(transform.position, Vector3.down, out hit, 10000, roadMask)) {
                if (hit.transform.tag.Equals("Road")) {
                    transform.parent.position = hit.point;
                    var modelTransform = transform.parent.GetChild(0);
                    var pos = modelTransform.localPosition;
                    pos.y = 1f;
                    modelTransform.localPosition = pos;
                    transform.parent.GetChild(0).localPosition = new Vector3(3, 1, -3);
                }
            }
        }
    }
}
