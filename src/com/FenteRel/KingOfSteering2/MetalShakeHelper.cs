/*
 * Holds inspector-set rigidbody references and force and displacement ranges, and defines no
 * methods of its own.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class MetalShakeHelper : MonoBehaviour
    {
        public bool controlPos;
        public Rigidbody rigid;
        public Rigidbody chassisRigid;
        public Transform controlPoint;
        /// <summary>
        /// The Vector3 converts implicitly to Vector2 by dropping z, so the range starts as (0, 0).
        /// </summary>
        public Vector2 displacementRange = Vector3.zero;
        public float displacement = 0.2f;
        public Vector2 forceRange = new Vector2(0f, 2500f);
        public Vector2 chesisForceRange = new Vector2(0f, 10f);
        public float normalizeFactor;
        public float force;

    }
}
