/*
 * Every frame, the components here copy lens settings from targetCamera onto thisCamera, so the
 * two render with a matching projection; both fields must be assigned.
 */
using UnityEngine;

namespace NewNamespaceHere
{
    public class CopyCameraAttribs : MonoBehaviour
    {
        public Camera targetCamera;
        public Camera thisCamera;

        private void Update()
        {
            thisCamera.fieldOfView = targetCamera.fieldOfView;
            thisCamera.farClipPlane = targetCamera.farClipPlane;
            thisCamera.nearClipPlane = targetCamera.nearClipPlane;
        }
    }

    public class CopyCameraFOV : MonoBehaviour
    {
        public Camera targetCamera;
        public Camera thisCamera;

        private void Update()
        {
            thisCamera.fieldOfView = targetCamera.fieldOfView;
        }
    }
}
