/*
 * Slides a door's local position between zero and openDoorAngle when a collider enters or leaves
 * its trigger, easing each move through animationCurve. isDoorClosed is set false only when the
 * opening coroutine finishes and true when the closing one does, so CloseDoor does nothing until
 * an opening animation has completed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public partial class ShopDoor : MonoBehaviour
    {
        public Transform targetDoor;
        public Transform outerTarget;   
        public Transform innerTarget;   

        public float animationTime;
        public AnimationCurve animationCurve;
        public Vector3 openDoorAngle;

        private bool isDoorClosed = true;
       
        private float doorOpenTime;
 
        #region System Methods        
        private void OnTriggerEnter(Collider col)
        {
            OpenDoor(0);
        }

        private void OnTriggerExit(Collider col)
        {
            CloseDoor();
        }

        /// <summary>
        /// An openTime of zero, which the trigger passes, falls back to animationTime; any other
        /// value overrides the duration for this opening only.
        /// </summary>
        public void OpenDoor(float openTime = 0)
        {
            if(isDoorClosed)
            {
                doorOpenTime = Time.time;

                if (openTime == 0)
                    StartCoroutine(DoorOpenAnimation(this.animationTime));
                else
                    StartCoroutine(DoorOpenAnimation(openTime));
                AudioController.Instance.PlayDoorOpen();
            }
        }

        public void CloseDoor()
        {
            doorOpenTime = Time.time;

            if (gameObject != null && !isDoorClosed)            
                StartCoroutine("DoorCloseAnimation");
        }

        #endregion

        #region IENumerator Method
        IEnumerator DoorOpenAnimation(float time)
        {
            // Tracker goes from 0 to 1 over time seconds: with time 0.5 the rate is 2, so at 60
            // frames per second it grows about 0.033 a frame and finishes in roughly 30 frames.
            // Vector3.Lerp clamps the curve's output to 0..1.
            float rate = 1.0f / time;
            float tracker = 0.0f;
            while (tracker < 1.0f)
            {
                tracker += rate * Time.deltaTime;
                this.transform.localPosition = Vector3.Lerp(Vector3.zero, openDoorAngle, animationCurve.Evaluate(tracker));
                yield return null;
            }

            this.isDoorClosed = false;
            doorOpenTime = Time.time;
        }

        IEnumerator DoorCloseAnimation()
        {
            yield return 0;            
            float rate = 1.0f / this.animationTime;
            float tracker = 0.0f;
            while (tracker < 1.0f)
            {
                tracker += rate * Time.deltaTime;
                this.transform.localPosition = Vector3.Lerp(openDoorAngle, Vector3.zero, animationCurve.Evaluate(tracker));
                yield return null;
            }

            this.isDoorClosed = true;
            AudioController.Instance.PlayDoorClose();
        }
        #endregion
    }
}
