/*
 * Drives a chase camera that trails a vehicle from behind its direction of travel, as a mode asset
 * the CameraController calls into. SetTargetConfig resolves the config point, OnEnableMode swaps
 * it in as the controller's ViewTarget, and OnDisableMode puts the saved one back. ResetMode seeds
 * the smoothing state that UpdateMode advances each frame: it estimates planar velocity from
 * position change, eases yaw and height toward the travel direction, places the camera behind,
 * aims above the target and eases field of view by speed. Smoothing runs on unscaled time, so it
 * continues when the time scale changes.
 */
using UnityEngine;

namespace FenteRel.VehicleCamera
{
    [CreateAssetMenu(menuName = "Vehicle Camera/Create Camera/Drift")]
    [System.Serializable]
    public class Drift : VehicleCameraMode
    {
        [Space(5)]
        public float distance = 10.0f;
        public float height = 5.0f;
        public float heightMultiplier = 0.5f;
        [Space(5)]
        public float heightDamping = 2.0f;
        public float rotationDamping = 3.0f;

        [Space(5)]
        public bool followVelocity = true;
        public float velocityDamping = 5.0f;

        [Header("FOV Settings")]
        [Space(5)]
        public bool adjustFov = true;
        [MinMaxRange(40f, 80f)]
        public RangedFloat fovRange;
        [MinMaxRange(0f, 500f)]
        public RangedFloat fovVelocityRange;
        public float fovDamping = 4.0f;

        [Header("Drift Point Offset Settings")]
        [Space(5)]
        public float maxOffset = 1f;
        [MinMaxRange(0f, 500f)]
        public RangedFloat offsetVelocityRange;

        SinglePointConfig m_config;
        Camera m_camera;
        Rigidbody m_rigidbody;

        float m_smoothTargetAngle;
        /// <summary>
        /// UpdateMode differences the target position against m_smoothLastPos, so ResetMode must
        /// reseed it; otherwise the first frame measures a jump from the origin and produces a huge
        /// velocity.
        /// </summary>
        Vector3 m_smoothLastPos, m_smoothVelocity;

        Transform m_viewTarget;
        /// <summary>
        /// Holds the controller's view target from before this mode was enabled, so OnDisableMode
        /// can restore it.
        /// </summary>
        Transform m_prevTarget;

        public Drift()
        {
            m_smoothLastPos = Vector3.zero;
            m_smoothVelocity = Vector3.zero;
        }
        public override void Initialize(Transform self)
        {
            m_camera = self.GetComponent<Camera>();
            if (m_camera == null)
                m_camera = self.GetComponentInChildren<Camera>();

            var controller = self.GetComponent<CameraController>();
            if (controller != null && controller.target != null)
            {
                m_rigidbody = controller.target.GetComponent<Rigidbody>();
                if (m_rigidbody == null)
                    m_rigidbody = controller.target.GetComponentInParent<Rigidbody>();
            }
        }

        public override void OnEnableMode(Transform self)
        {
            var controller = self.GetComponent<CameraController>();
            m_prevTarget = controller.ViewTarget;
            controller.ViewTarget = m_viewTarget;
        }

        public override void OnDisableMode(Transform self)
        {
            var controller = self.GetComponent<CameraController>();
            controller.ViewTarget = m_prevTarget;
        }

        public override void SetTargetConfig(CameraTargetSetup targetConfig)
        {
            m_config = (SinglePointConfig)targetConfig.TryGetCameraConfig(configName);
            // On a missing config the view target is cleared, so a later OnEnableMode sets the
            // controller's ViewTarget to null.
            if (m_config == null)
            {
                Debug.LogError(name + " : Please set camera config [" + configName + "] in Camera Target Setup");
                m_viewTarget = null;
                return;
            }
            m_viewTarget = m_config.point;
        }

        public override void ResetMode(Transform self, Transform target)
        {
            if(target == null)
            {
                return;
            }
            // Starting from the target's own position makes the next velocity estimate zero, under
            // the threshold, so yaw stays at the target heading set below.
            m_smoothLastPos = target.position;
            m_smoothVelocity = target.forward * 2;
            m_smoothTargetAngle = target.eulerAngles.y;
        }

        float wantedHeight;
        float currentRotationAngle;
        float currentHeight;
        float rawDrift;

        Quaternion currentRotation;
        Vector3 temp;

        public override void UpdateMode(Transform self, Transform target)
        {
            if (target == null)
            {
                return;
            }

            // Finite-difference velocity: moving 0.5 units in a 0.02 s frame gives 25 units per
            // second. Vertical motion is then dropped, so only horizontal travel steers the
            // camera.
            var updatedVelocity = (target.position - m_smoothLastPos) / Time.unscaledDeltaTime;
            m_smoothLastPos = target.position;
            updatedVelocity.y = 0f;
            // Below 1 unit per second the direction is unreliable, so yaw keeps its last value.
            // Atan2(x, z) gives yaw measured from +Z, e.g. velocity (1, 0, 1) gives 45 degrees.
            if (updatedVelocity.magnitude > 1f)
            {
                m_smoothVelocity = Vector3.Lerp(m_smoothVelocity, updatedVelocity, velocityDamping * Time.unscaledDeltaTime);
                m_smoothTargetAngle = Mathf.Atan2(m_smoothVelocity.x, m_smoothVelocity.z) * Mathf.Rad2Deg;
            }
            if (!followVelocity)
                m_smoothTargetAngle = target.eulerAngles.y;

            wantedHeight = target.position.y + height;
            currentRotationAngle = self.eulerAngles.y;
            currentHeight = self.position.y;

            // The Lerp factor is damping times frame time, clamped to 1: with rotationDamping 3 at
            // 60 fps each frame closes 5 percent of the gap. LerpAngle takes the short way around
            // 360.
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, m_smoothTargetAngle, rotationDamping * Time.unscaledDeltaTime);
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping* Time.unscaledDeltaTime);

            currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Place the camera distance units back along the smoothed yaw, then replace its height
            // with the eased value, so yaw and height smooth independently.
            self.position = target.position;
            self.position -= currentRotation * Vector3.forward * distance;
            temp = self.position;
            temp.y = currentHeight;
            self.position = temp;

            // Aim above the target pivot; defaults give 5 * 0.5 = 2.5 units up.
            self.LookAt(target.position + Vector3.up * height * heightMultiplier);

            if (adjustFov)
            {
                // Speed times 3.6 converts units per second to kilometres per hour when a unit is
                // a metre: 25 becomes 90, and with fovVelocityRange 0 to 180 the ratio 0.5 targets
                // the middle of fovRange.
                float velocityRatio = Mathf.InverseLerp(fovVelocityRange.minValue, fovVelocityRange.maxValue, updatedVelocity.magnitude * 3.6f);
                m_camera.fieldOfView = Mathf.Lerp(m_camera.fieldOfView, Mathf.Lerp(fovRange.minValue, fovRange.maxValue, velocityRatio), fovDamping * Time.unscaledDeltaTime);
            }
        }

        void AdjustTarget(Transform target, float velocity)
        {
            var pos = target.localPosition;
            pos.z = Mathf.Lerp(pos.z, Mathf.Lerp(0, maxOffset, Mathf.InverseLerp(offsetVelocityRange.minValue, offsetVelocityRange.maxValue, velocity)), 4 * Time.unscaledDeltaTime);
            target.localPosition = pos;
        }
    }
}
