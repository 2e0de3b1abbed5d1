/*
 * Moves an AI car to a given position and rotation.
 */
using com.FenteRel.KingOfSteering2;
using Opsive.ThirdPersonController;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class ResetAiCar : MonoBehaviour
    {
        public void ResetAICar(Vector3 position, Quaternion rotation)
        {
            // Expects a Rigidbody on the same object as this component.
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().isKinematic = false;
            transform.rotation = rotation;
            transform.position = position;
        }
    }
}
