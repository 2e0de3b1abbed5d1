// Stand-in for Unity's Rigidbody: velocity and forces integrated into its transform each fixed step, over a flat ground at y = 0.
namespace UnityEngine
{
    /// <summary>
    /// Each fixed step first applies any queued MovePosition and MoveRotation. For a non-kinematic
    /// body it then adds gravity, caps the angular speed, moves and turns the body, and stops a
    /// fall at y = 0.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        Vector3? movePosition;
        Quaternion? moveRotation;

        public Rigidbody() { Physics.bodies.Add(this); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 centerOfMass { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void MovePosition(Vector3 position) => movePosition = position;
        public void MoveRotation(Quaternion rot) => moveRotation = rot;

        /// <summary>
        /// The velocity changes at once here; Unity applies added forces during the next simulation
        /// step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            var dir = position - (explosionPosition - Vector3.up * upwardsModifier);
            float dist = dir.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            AddForce(dir.normalized * explosionForce * (explosionRadius > 0 ? 1 - dist / explosionRadius : 1), mode);
        }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return Vector3.zero;
            return mode switch
            {
                ForceMode.Force => f * (Time.fixedDeltaTime / mass),
                ForceMode.Acceleration => f * Time.fixedDeltaTime,
                ForceMode.Impulse => f / mass,
                _ => f
            };
        }

        internal void Step(float dt)
        {
            var t = transform;
            if (movePosition.HasValue) { t.position = movePosition.Value; movePosition = null; }
            if (moveRotation.HasValue) { t.rotation = moveRotation.Value; moveRotation = null; }
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            var p = t.position + velocity * dt;
            if (p.y < 0) { p.y = 0; if (velocity.y < 0) velocity = new Vector3(velocity.x, 0, velocity.z); }
            t.position = p;
            float w = angularVelocity.magnitude;
            if (w > 0) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * t.rotation;
        }
    }
}
