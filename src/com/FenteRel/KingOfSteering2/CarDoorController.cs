/*
 * Swings targetDoor between a zero rotation and openDoorAngle. OpenDoor and CloseDoor flip
 * isDoorClosed, stop any swing in progress and start MoveDoor. A new swing begins at its full
 * start pose, not at the door's current angle, so reversing mid-swing snaps the door to that pose
 * first.
 */
using System.Collections;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class CarDoorController : MonoBehaviour
    {
        public Transform targetDoor;
        public Transform outerTarget;
        public Transform innerTarget;

        public Vector3 openDoorAngle = new Vector3(0, 70, 0);
        public float animationTime = 0.5f;
        public AnimationCurve animationCurve = AnimationCurve.Linear(0, 0, 1, 1);

        private bool isDoorClosed = true;

        // An openTime of 0 uses animationTime; calls while the door is open are ignored.
        public void OpenDoor(float openTime = 0)
        {
            if (isDoorClosed)
            {
                isDoorClosed = false;
                StopAllCoroutines();
                StartCoroutine(MoveDoor(Vector3.zero, openDoorAngle, openTime == 0 ? animationTime : openTime));
            }
        }

        public void CloseDoor()
        {
            // Unity cannot start a coroutine on an inactive object, so closing is skipped there
            // and isDoorClosed stays false.
            if (!isDoorClosed && gameObject.activeInHierarchy)
            {
                isDoorClosed = true;
                StopAllCoroutines();
                StartCoroutine(MoveDoor(openDoorAngle, Vector3.zero, animationTime));
            }
        }

        IEnumerator MoveDoor(Vector3 from, Vector3 to, float time)
        {
            float tracker = 0.0f;
            while (tracker < 1.0f)
            {
                // Example: a time of 0.5 at 60 frames a second adds about 0.033 per frame, so the
                // swing lasts about 30 frames.
                tracker += Time.deltaTime / time;
                targetDoor.localEulerAngles = Vector3.Lerp(from, to, animationCurve.Evaluate(tracker));
                yield return null;
            }
        }
    }
}
