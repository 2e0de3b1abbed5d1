/*
 * Captures the object's local position and rotation once in Awake and puts them back on every
 * enable, so each reactivation starts from the first local pose.
 */
using UnityEngine;
using Opsive.ThirdPersonController.Abilities;

namespace FenteRel.CharacterController
{
    public partial class ItemReseter : MonoBehaviour
    {
        private Quaternion defaultLocalRotation;
        private Vector3 defaultLocalPosition;
        private void Awake()
        {
            defaultLocalPosition = transform.localPosition;
            defaultLocalRotation = transform.localRotation;
        }
        private void OnEnable()
        {
            transform.localPosition = defaultLocalPosition;
            transform.localRotation = defaultLocalRotation;
        }
    }
}
