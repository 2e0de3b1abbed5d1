// Stand-in for Opsive's third-person controller FinalIK bridge: moves the look target in front of the character's camera while updateTarget is set.
using UnityEngine;

namespace Opsive.ThirdPersonController.Integration.FinalIK
{
    public class FinalIKControllerBridge : MonoBehaviour
    {
        public Transform m_Target;
        public bool updateTarget = true;

        void LateUpdate()
        {
            if (!updateTarget || m_Target == null) return;
            var camera = Utility.FindCamera(gameObject);
            if (camera != null) m_Target.position = camera.transform.position + camera.transform.forward * 10f;
        }
    }
}
