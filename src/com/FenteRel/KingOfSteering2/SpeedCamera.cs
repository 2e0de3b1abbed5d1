using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    // Added to the player's car: passing a speed camera faster than the game's limit is reported.
    public class SpeedCamera : MonoBehaviour
    {
        public delegate void OnSpeedLimitExedes(float speed);
        public static event OnSpeedLimitExedes onSpeedLimitExedes;

        private void OnTriggerEnter(Collider other)
        {
            if (!other.name.Contains("SpeedCamera") || GameManager.Instance == null)
            {
                return;
            }
            float speed = GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
            if (speed > GameManager.Instance.carSpeedLimit && onSpeedLimitExedes != null)
            {
                onSpeedLimitExedes(speed);
            }
        }
    }
}
