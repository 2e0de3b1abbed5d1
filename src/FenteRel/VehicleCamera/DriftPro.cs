/*
 * Extends the drift chase camera with speed-driven distance, adaptive rotation damping and camera
 * roll based on how sideways the vehicle slides. SetTargetConfig supplies the aim point,
 * OnEnableMode and OnDisableMode swap the controller's ViewTarget, ResetMode seeds the smoothing,
 * and UpdateMode runs each frame. UpdateMode places the camera around the target transform but
 * aims it at the config point. The slide amount it computes at the end feeds into the next frame's
 * yaw. When their options are on, it writes results back into the public rotationDamping and
 * distance fields, so those act as running state after the first frame.
 */
using UnityEngine;
namespace FenteRel.VehicleCamera
{
    [CreateAssetMenu(menuName = "Vehicle Camera/Create Camera/DriftPro")]
    [System.Serializable]
    public class DriftPro : VehicleCameraMode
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

        [Space(5)] [Header("FOV Settings")]
        public bool adjustFov = true;
        [MinMaxRange(20f, 80f)]
        public RangedFloat fovRange;
        [MinMaxRange(0f, 500f)]
        public RangedFloat fovVelocityRange;
        public float fovDamping = 4.0f;

        [Space(5)] [Header("Distance On FOV Settings")]
        [MinMaxRange(0f, 50f)]
        public RangedFloat distanceRange;


        [Header("Rotation Damping Settings")]
        [Space(10)]
        public bool adjustRotationDamping = true;
        [MinMaxRange(0f, 10f)]
        public RangedFloat rotationDampingRange;
        [MinMaxRange(0f, 500f)]
        public RangedFloat rotationVelocityRange;

        /// <summary>
        /// Blend weight between the yaw-gap term (at 0) and the speed term (at 1) when choosing a
        /// damping target.
        /// </summary>
        [Range(0f, 1f)]
        [Header("Rotation Damping Affects by angular velocity to speed")]
        [Space(10)]
        public float rotationDampAngularToSpeed;

        [Space(10)] [Header("Camera Tilt Based on drift")]
        [Range(0f, 10f)]
        public float maxCameraTilt;

        [Header("Drift Point Offset Settings")]
        [Space(5)]
        public float maxOffset = 1f;
        [MinMaxRange(0f, 500f)]
        public RangedFloat offsetVelocityRange;

        SinglePointConfig m_config;
        Camera m_camera;
        Rigidbody m_rigidbody;

        float m_smoothTargetAngle;
        Vector3 m_smoothLastPos, m_smoothVelocity;

        Transform m_viewTarget;
        Transform m_prevTarget;

        public DriftPro()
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
            if (target == null)
            {
                return;
            }
            m_smoothLastPos = target.position;
            m_smoothVelocity = target.forward * 2;
            m_smoothTargetAngle = target.eulerAngles.y;
        }

        float wantedHeight;
        float currentRotationAngle;
        float currentHeight;
        /// <summary>
        /// Signed slide amount in -1..1 computed at the end of UpdateMode and read at the start of
        /// the next call.
        /// </summary>
        float rawDrift;
        float forwardLook;
        float cameraTilt;

        Quaternion currentRotation;
        Vector3 temp, updatedVelocity;

        float angularVelocity;
        float normalizeAngularVel;
        float normalizeVel;
        float finalDamp;

        public override void UpdateMode(Transform self, Transform target)
        {
            // Also returns when no config point was resolved, since the camera aims at
            // m_viewTarget.
            if (target == null || m_viewTarget == null)
            {
                return;
            }
            updatedVelocity = (target.position - m_smoothLastPos) / Time.unscaledDeltaTime;
            m_smoothLastPos = target.position;
            updatedVelocity.y = 0f;
            // Yaw updates only above 0.5 units per second of planar speed.
            if (updatedVelocity.magnitude > 0.5f)
            {
                m_smoothVelocity = Vector3.Lerp(m_smoothVelocity, updatedVelocity, velocityDamping * Time.unscaledDeltaTime);
                m_smoothTargetAngle = Mathf.Atan2(m_smoothVelocity.x, m_smoothVelocity.z) * Mathf.Rad2Deg;
            }
            if (!followVelocity)
                m_smoothTargetAngle = target.eulerAngles.y;

            wantedHeight = target.position.y + height;
            currentRotationAngle = self.eulerAngles.y;

            // Nudges yaw by the previous frame's slide value, at most one degree per frame,
            // opposite to the slide sign.
            currentRotationAngle += -rawDrift;
            currentHeight = self.position.y;
            if (adjustRotationDamping)
            {

                // This is the shortest gap in degrees between the camera yaw and the target yaw,
                // wrapped, so 350 and 10 give 20.
                angularVelocity = Mathf.Abs(Mathf.DeltaAngle(currentRotationAngle, m_smoothTargetAngle));
                // Maps a small yaw gap toward the range maximum and a large one toward its
                // minimum; Mathf.Lerp clamps t, so gaps at or beyond the maximum give the minimum.
                // With range 0 to 500 and a 20 degree gap: t = 0.04, giving 480.
                normalizeAngularVel = Mathf.Lerp(rotationVelocityRange.maxValue, rotationVelocityRange.minValue, angularVelocity / rotationVelocityRange.maxValue);
                normalizeVel = Mathf.InverseLerp(rotationVelocityRange.minValue, rotationVelocityRange.maxValue, updatedVelocity.magnitude * 3.6f);

                // The angular term divides that by the gap, 480 / 20 = 24, so small gaps give
                // large values. With weight 0.5 and normalizeVel 0.2 this gives 12 + 0.1 = 12.1.
                // At weight 1 the angular term is dropped entirely.
                finalDamp = (rotationDampAngularToSpeed < 1f ? (normalizeAngularVel / angularVelocity) * (1f - rotationDampAngularToSpeed) : 0f) + (normalizeVel * rotationDampAngularToSpeed);

                // Mathf.Lerp clamps finalDamp to 0..1, so 12.1 targets the top of
                // rotationDampingRange. The field then moves toward that value at twice the scaled
                // frame time.
                rotationDamping = Mathf.Lerp(rotationDamping, Mathf.Lerp(rotationDampingRange.minValue, rotationDampingRange.maxValue, finalDamp), Time.deltaTime * 2f);
            }
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, m_smoothTargetAngle, rotationDamping * Time.unscaledDeltaTime);
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.unscaledDeltaTime);

            currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            if (adjustFov)
            {
                float velocityRatio = Mathf.InverseLerp(fovVelocityRange.minValue, fovVelocityRange.maxValue, updatedVelocity.magnitude * 3.6f);
                // SmoothStep eases between the current FOV and the speed-based one; a small t
                // moves only a small eased step each frame.
                m_camera.fieldOfView = Mathf.SmoothStep(m_camera.fieldOfView, Mathf.SmoothStep(fovRange.minValue, fovRange.maxValue, velocityRatio), fovDamping * Time.unscaledDeltaTime);
                // Distance runs the opposite way: slow speed targets distanceRange's maximum and
                // fast speed its minimum, so the camera closes in as speed rises. The result is
                // stored back into distance for the next frame.
                distance = Mathf.SmoothStep(distance, Mathf.SmoothStep(distanceRange.maxValue, distanceRange.minValue, velocityRatio), fovDamping * Time.unscaledDeltaTime);
            }

            self.position = target.position;
            self.position -= currentRotation * Vector3.forward * distance;
            temp = self.position;
            temp.y = currentHeight;
            self.position = temp;
            // When Initialize found no Rigidbody, it is looked up here from the controller target
            // and its parents.
            if (m_rigidbody == null)
            {
                m_rigidbody = self.GetComponent<CameraController>().target.GetComponentInParent<Rigidbody>();
            }

            // Dot of the velocity direction with the target's right axis: 0 when driving straight
            // and near ±1 when sliding fully sideways. Below 20 units per second it is forced to
            // 0.
            rawDrift = m_rigidbody.velocity.magnitude > 20f ? Vector3.Dot(m_rigidbody.velocity.normalized, target.right) : 0f;

            // forwardLook eases toward the unsigned slide and lifts the aim point by up to height
            // * 0.2, which is 1 unit with the defaults.
            forwardLook = Mathf.Lerp(forwardLook, Mathf.Abs(rawDrift), Time.deltaTime * 2);

            self.LookAt(m_viewTarget.position + Vector3.up * height * (heightMultiplier + forwardLook * 0.2f));

            // Roll eases toward rawDrift * maxCameraTilt degrees, e.g. 0.5 * 10 = 5. It is added
            // after LookAt, because LookAt sets the whole rotation with world up.
            cameraTilt = Mathf.Lerp(cameraTilt, rawDrift * maxCameraTilt, Time.deltaTime * 5);
            self.eulerAngles += Vector3.forward * cameraTilt;
        }
        float ClampAngle(float angle, float from, float to)
        {
            if (angle > 180f)
                angle = 360f - angle;
            angle = Mathf.Clamp(angle, from, to);
            if (angle < 0f)
                angle = 360f + angle;
            return angle;
        }
        float Get360Angle(float angle)
        {
            if (angle > 360)
                angle -= 360;
            else if (angle < 0)
                angle = 360 + angle;
            return angle;
        }
        void AdjustTarget(Transform target, float velocity)
        {
            var pos = target.localPosition;
            pos.z = Mathf.Lerp(pos.z, Mathf.Lerp(0, maxOffset, Mathf.InverseLerp(offsetVelocityRange.minValue, offsetVelocityRange.maxValue, velocity)), 4 * Time.unscaledDeltaTime);
            target.localPosition = pos;
        }
    }
}
