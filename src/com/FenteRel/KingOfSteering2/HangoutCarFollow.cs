/*
 * Keeps this object at a fixed offset from a target and copies its rotation, in LateUpdate so it
 * follows after the target has moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public partial class HangoutCarFollow : MonoBehaviour
    {
        public Transform target;
        /// <summary>
        /// Added in world space, so it is not rotated with the target.
        /// </summary>
        public Vector3 displace;

        private void OnEnable()
        {
        }

        private void LateUpdate()
        {
            if (target != null)
            {
                transform.position = target.position + displace;
                transform.rotation = target.rotation;
            }
        }

        public void Initialize(Transform target)
        {
            this.target = target;
        }

        /// <summary>
        /// Does the same per-frame copy as LateUpdate, but from a coroutine loop.
        /// </summary>
        private IEnumerator MaintainPosition()
        {
            while (true)
            {
                if (target != null)
                {
                    transform.position = target.position + displace;
                    transform.rotation = target.rotation;
                }
                yield return 0;
            }
        }
    }
}
