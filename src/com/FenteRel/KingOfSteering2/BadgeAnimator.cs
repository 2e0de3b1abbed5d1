/*
 * Turns a badge transform with eased rotations: in goes from startAngle to no rotation, and out
 * goes from no rotation to endAngle. Both use unscaled time, so they still play while the game is
 * paused.
 */
using UnityEngine;
using System.Collections;

namespace com.FenteRel.KingOfSteering2
{
    public partial class BadgeAnimator : MonoBehaviour
    {

        public Transform rotator;
        public AnimationCurve inCurve;
        public AnimationCurve outCurve;
        public Vector3 startAngle, endAngle;

        void OnEnable()
        {
        }

        public void AnimateIn(float time)
        {
            StartCoroutine(AnimateInHelper(time));
        }

        public void AnimateOut(float time)
        {
            StartCoroutine(AnimateOutHelper(time));
        }

        IEnumerator AnimateInHelper(float time)
        {
            // With a time of 2 the rate is 0.5, so t reaches 1 after about two seconds of real
            // time. A time of 0 gives an infinite rate, and the loop ends after one frame.
            float rate = 1f / time;
            float t = 0;
            Quaternion startRot = Quaternion.Euler(startAngle);
            while (t < 1)
            {
                t += rate * Time.unscaledDeltaTime;
                rotator.rotation = Quaternion.Slerp(startRot, Quaternion.identity, inCurve.Evaluate(t));
                yield return 0;
            }
        }

        IEnumerator AnimateOutHelper(float time)
        {
            // The integer 1 is divided by a float, so this is float division and matches the 1f /
            // time in AnimateInHelper.
            float rate = 1 / time;
            float t = 0;
            Quaternion endRot = Quaternion.Euler(endAngle);
            while (t < 1)
            {
                t += rate * Time.unscaledDeltaTime;
                rotator.rotation = Quaternion.Slerp(Quaternion.identity, endRot, outCurve.Evaluate(t));
                yield return 0;
            }

        }
    }
}
