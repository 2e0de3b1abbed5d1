/*
 * Sends objects that enter this trigger back to a known place: PoliceAI cars are moved near the
 * player, and Props get their saved pose back.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class BaseTrigger : MonoBehaviour
    {

        private void OnTriggerEnter(Collider other)
        {
            if (other.transform.CompareTag("PoliceAI"))
            {
                // Places the police car 10 units behind the player car along the camera's forward
                // axis, at the camera's height, facing the same way as the player car.
                Vector3 position = GameManager.Instance.playerCar.transform.position - Camera.main.transform.forward * 10;
                position.y = Camera.main.transform.position.y;

                Quaternion rotation = GameManager.Instance.playerCar.transform.rotation;
                other.transform.root.GetComponent<ResetAiCar>().ResetAICar(position, rotation);
            }
            else if (other.transform.CompareTag("Props"))
            {
                // Expects PrefabHelper on the entering collider's own object, not on a parent.
                PrefabHelper prefabHelper = other.GetComponent<PrefabHelper>();
                prefabHelper.transform.localPosition = prefabHelper.oldLocalPosition;
                prefabHelper.transform.localRotation = prefabHelper.oldRotation;
            }
        }
    }
}
