// Stand-in for Unity's Standard Assets: ThirdPersonCharacter turns to the direction it is moved in and keeps it; FollowTarget keeps its object at an offset from the target.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public bool m_IsGrounded = true;
        public Vector3 move;
        public bool crouching;

        public void Move(Vector3 move, bool crouch, bool jump)
        {
            move.y = 0;
            this.move = move;
            crouching = crouch;
            if (move.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(move.normalized);
        }
    }
}

namespace UnityStandardAssets.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset;

        void LateUpdate()
        {
            if (target != null) transform.position = target.position + offset;
        }
    }
}
