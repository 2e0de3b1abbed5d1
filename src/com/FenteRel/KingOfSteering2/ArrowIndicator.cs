using System.Collections;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2 {
    public partial class ArrowIndicator : MonoBehaviour {

        /// <summary>
        /// Arrow animation curve
        /// </summary>
        public AnimationCurve arrowAnimationCurve;

        /// <summary>
        /// Animation Time
        /// </summary>
        public float time;

        /// <summary>
        /// The animated arrow
        /// </summary>
        public Transform target;
        public Vector3 fromPos, toPos;

        private void OnEnable() {
            // The arrow loops forever: each run restarts itself with the endpoints swapped, and
            // OnEnable adds another loop every time the object is enabled again.
            StartCoroutine(AnimateArrow(fromPos, toPos));
        }

        /// <summary>
        /// Animate Arrow from Pos to Pos
        /// </summary>
        private IEnumerator AnimateArrow(Vector3 fromP, Vector3 toP) {
            float i = 0.0f;
            // With time 2, rate is 0.5 per second, so the curve is sampled from 0 to about 1 over
            // two seconds; time must be above zero.
            float rate = 1.0f / time;
            while (i < 1.0) {
                i += rate * Time.deltaTime;
                target.localPosition = Vector3.Lerp(fromP, toP, this.arrowAnimationCurve.Evaluate(i));
                yield return 0;
            }
            // The last sample can pass 1 by one frame's step, so the curve's value past its end
            // decides where the arrow settles.
            StartCoroutine(AnimateArrow(toP, fromP));
        }
    }
}
