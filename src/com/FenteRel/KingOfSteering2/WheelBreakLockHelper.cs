/*
 * Keeps this object at a wheel's world position plus an offset and, optionally, yawed to the wheel
 * collider's steer angle. Update does nothing until SetWheel has been given both references.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class WheelBreakLockHelper : MonoBehaviour
    {
        public Transform wheelTransform;
        public WheelCollider wheelCollider;
        /// <summary>
        /// Added in world space, so it does not turn with the car.
        /// </summary>
        public Vector3 offset = Vector3.zero;
        public bool updateRotation = true;

        private Transform thisTransform;
        /// <summary>
        /// X and z stay 0, so the local rotation is pure yaw equal to the steer angle.
        /// </summary>
        private Vector3 eulerAngles = Vector3.zero;
        private bool update;

        void Start()
        {
            thisTransform = this.GetComponent<Transform>();
        }

        // Update is called once per frame
        void Update()
        {
            
            // References assigned in the inspector are ignored until SetWheel is called.
            if (update)
            {
                thisTransform.position = wheelTransform.position + offset;
                if (updateRotation)
                {
                    eulerAngles.y = wheelCollider.steerAngle;
                    thisTransform.localEulerAngles = eulerAngles;
                }
            }
        }

        public void SetWheel(Transform wheelTrans,WheelCollider wheelCollider)
        {
            this.wheelTransform = wheelTrans;
            this.wheelCollider = wheelCollider;

            // Checked once here; a wheel destroyed later is not rechecked.
            update = wheelTrans && wheelCollider;
        }
    }
}
