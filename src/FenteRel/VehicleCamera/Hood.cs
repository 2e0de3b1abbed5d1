/*
 * Turns the camera into a rigid mount that copies the pose of a config point on the vehicle while
 * the mode is active. Initialize records the camera's field of view and near clip plane.
 * OnEnableMode applies this mode's values, and OnDisableMode restores the recorded ones, so
 * Initialize must run before either.
 */
using UnityEngine;
namespace FenteRel.VehicleCamera
{
    [CreateAssetMenu(menuName = "Vehicle Camera/Create Camera/Hood")]
    [System.Serializable]
    public class Hood : VehicleCameraMode
    {
        /// <summary>
        /// Config point resolved by SetTargetConfig; when set, it replaces the target passed to
        /// UpdateMode.
        /// </summary>
        Transform attachTarget;

        SinglePointConfig m_config;
        Camera m_camera;

        public float targetFieldOfView = 60f;
        public float targetNearClipPlane = 0.3f;

        float m_prevFieldOfView;
        float m_prevNearClipPlane;
        public override void Initialize(Transform self)
        {
            m_camera = self.GetComponent<Camera>();

            m_prevFieldOfView = m_camera.fieldOfView;
            m_prevNearClipPlane = m_camera.nearClipPlane;
        }
        public override void OnEnableMode(Transform self)
        {
            m_camera.fieldOfView = targetFieldOfView;
            m_camera.nearClipPlane = targetNearClipPlane;
        }
        public override void OnDisableMode(Transform self)
        {
            m_camera.fieldOfView = m_prevFieldOfView;
            m_camera.nearClipPlane = m_prevNearClipPlane;
        }
        public override void SetTargetConfig(CameraTargetSetup targetConfig)
        {
            m_config = (SinglePointConfig)targetConfig.TryGetCameraConfig(configName);
            if (m_config == null)
            {
                Debug.LogError(name + " : Please set camera config [" + configName + "] in Camera Target Setup");
                attachTarget = null;
                return;
            }
            attachTarget = m_config.point;
        }
        public override void UpdateMode(Transform self, Transform target)
        {
            if (attachTarget != null)
                target = attachTarget;

            if (target == null)
            {
                return;
            }
            // Copies position and rotation exactly, with no smoothing, so the camera moves rigidly
            // with the mount point.
            self.position = target.position;
            self.rotation = target.rotation;
        }
    }
}
