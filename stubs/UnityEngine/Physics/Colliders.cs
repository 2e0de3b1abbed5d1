// Stand-in for Unity's colliders: world bounds from the transform and each shape's size; CharacterController moves over a flat ground at y = 0.
namespace UnityEngine
{
    /// <summary>
    /// Each collider's world bounds are the axis-aligned box around its scaled, turned local box,
    /// so round shapes count as boxes.
    /// </summary>
    public class Collider : Component
    {
        public Collider() { Physics.colliders.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds => Box(transform, LocalCenter, LocalSize);
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;
        internal Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>(true);
        internal bool Live => !destroyed && enabled && gameObject.IsLive && gameObject.activeInHierarchy;

        /// <summary>The axis-aligned box around a local box turned and scaled by the transform.</summary>
        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            var s = t.lossyScale;
            var e = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
            Vector3 r = t.right, u = t.up, f = t.forward;
            var ext = new Vector3(Mathf.Abs(r.x * e.x) + Mathf.Abs(u.x * e.y) + Mathf.Abs(f.x * e.z),
                Mathf.Abs(r.y * e.x) + Mathf.Abs(u.y * e.y) + Mathf.Abs(f.y * e.z),
                Mathf.Abs(r.z * e.x) + Mathf.Abs(u.z * e.y) + Mathf.Abs(f.z * e.z));
            return new Bounds(t.TransformPoint(center), ext * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CapsuleCollider : Collider
    {
        internal float radius = 0.5f, height = 2f;
        public Vector3 center { get; set; }
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2);
    }

    /// <summary>No mesh data here: the collider is the object's unit box.</summary>
    public class MeshCollider : Collider { }

    public class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        /// <summary>
        /// Brake torque and steer angle are only stored; nothing here applies them, unlike Unity's
        /// wheel simulation.
        /// </summary>
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => Vector3.one * radius * 2;
    }

    public class CharacterController : Collider
    {
        float fallSpeed;
        public Vector3 center { get; set; }
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        internal override Vector3 LocalCenter => center;
        /// <summary>
        /// This is a fixed 1 by 2 by 1 box; Unity sizes a CharacterController from its radius and
        /// height.
        /// </summary>
        internal override Vector3 LocalSize => new Vector3(1, 2, 1);

        /// <summary>Moves at the given speed along the ground, falling under gravity until it stands at y = 0.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            fallSpeed = isGrounded ? 0 : fallSpeed + Physics.gravity.y * dt;
            var from = transform.position;
            var to = from + new Vector3(speed.x, fallSpeed, speed.z) * dt;
            isGrounded = to.y <= 0;
            if (isGrounded) to.y = 0;
            transform.position = to;
            velocity = dt > 0 ? (to - from) / dt : Vector3.zero;
            return isGrounded;
        }
    }

    /// <summary>
    /// These joints constrain nothing, unlike Unity's.
    /// </summary>
    public class Joint : Component { }
    public class ConfigurableJoint : Joint { }
}
