using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    // Remembers the prop's placed pose so triggers can put it back after it was knocked away.
    public class PrefabHelper : MonoBehaviour
    {
        public Vector3 oldLocalPosition;
        public Quaternion oldRotation;

        void Awake()
        {
            oldLocalPosition = transform.localPosition;
            oldRotation = transform.localRotation;
        }
    }
}
