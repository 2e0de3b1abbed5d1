/*
 * Each frame, places this object 2.5 units from its parent's origin, on the side away from the AI
 * car along the line from the target car to the AI car.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class TargetReset : MonoBehaviour
    {
        public Transform aiCar;
        public Transform targetCar;

        void Update()
        {
            // If both cars share a position, normalized returns zero and no offset is applied.
            Vector3 direction = (aiCar.position - targetCar.position).normalized;

            // Resetting to the parent's origin first keeps the offset from building up frame by
            // frame.
            transform.localPosition = Vector3.zero;
            transform.position -= direction * 2.5f;

        }
        public void SetTargets(Transform aiCar,Transform targetCar)
        {
            this.aiCar = aiCar;
            this.targetCar = targetCar;

        }
    }
}
