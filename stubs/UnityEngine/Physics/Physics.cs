// Stand-in for Unity's Physics: each fixed step moves the rigidbodies and sends trigger and collision messages as collider bounds start, keep and stop overlapping; rays and spheres test those bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every fixed step moves the live rigidbodies, then tests each pair of live colliders other
    /// than wheels by their boxes. It compares the pairs that overlap now with those from the last
    /// step to send Enter, Stay and Exit messages to both sides. Touching bodies only get messages;
    /// nothing pushes them apart, unlike Unity.
    /// </summary>
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : collider.attachedRigidbody?.transform ?? collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        internal Collider other;
        public Collider collider => other;
        public GameObject gameObject => other.gameObject;
        public Transform transform => other.attachedRigidbody?.transform ?? other.transform;
        public Vector3 impulse { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        static Physics() => EngineHost.onFixedStep += Step;

        static void Step()
        {
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            foreach (var b in bodies.ToList()) if (!b.destroyed && b.gameObject.IsLive && b.gameObject.activeInHierarchy) b.Step(Time.fixedDeltaTime);
            var live = colliders.Where(c => c.Live && !(c is WheelCollider)) // wheels touch the ground by their own rays
                .Select(c => (c, bounds: c.bounds, body: c.attachedRigidbody)).ToList();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (a, ba, ra) = live[i];
                    var (b, bb, rb) = live[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A trigger pair passes even when neither side has a rigidbody; Unity sends
                    // trigger messages only when at least one side has one.
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    if (a.gameObject != b.gameObject && (ra == null || ra != rb) && ba.Intersects(bb)) now[(a, b)] = trigger;
                }
            foreach (var pair in now)
                Contact(pair.Key.Item1, pair.Key.Item2, pair.Value, touching.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in touching)
                if (!now.ContainsKey(pair.Key) && pair.Key.Item1.Live && pair.Key.Item2.Live) Contact(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
            touching.Clear();
            foreach (var pair in now) touching[pair.Key] = pair.Value;
        }

        static void Contact(Collider a, Collider b, bool trigger, string phase)
        {
            if (trigger) { Send(a, "OnTrigger" + phase, b); Send(b, "OnTrigger" + phase, a); }
            else { Send(a, "OnCollision" + phase, Hit(a, b)); Send(b, "OnCollision" + phase, Hit(b, a)); }
        }

        /// <summary>What a collider's object learns of another that hits it: the other's speed against its own, as the impulse that stops it.</summary>
        static Collision Hit(Collider self, Collider other)
        {
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            var rel = (ro?.velocity ?? Vector3.zero) - (rs?.velocity ?? Vector3.zero);
            var mass = rs != null && !rs.isKinematic ? rs.mass : ro?.mass ?? 1f;
            Bounds sb = self.bounds, ob = other.bounds;
            var normal = (sb.center - ob.center).normalized;
            // The point is the middle of the two boxes' overlap and the normal runs between their
            // centers; Unity takes both from the actual shapes.
            var point = (Clamp(sb.min, ob.min, ob.max) + Clamp(sb.max, ob.min, ob.max)) * 0.5f;
            return new Collision { other = other, impulse = rel * mass, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
        }

        static void Send(Collider c, string message, object arg)
        {
            var targets = c.gameObject.GetComponents<Behaviour>().ToList();
            var body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) targets.AddRange(body.gameObject.GetComponents<Behaviour>());
            foreach (var t in targets) if (!t.destroyed) EngineHost.Call(t, message, arg, true);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            var dir = direction.normalized;
            bool found = false;
            foreach (var c in colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var b = c.bounds;
                float near = 0, far = maxDistance;
                int axis = -1;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = At(origin, i), d = At(dir, i), lo = At(b.min, i), hi = At(b.max, i);
                    if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) far = -1; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > near) { near = t1; axis = i; }
                    if (t2 < far) far = t2;
                }
                if (near > far || axis < 0 || found && near >= hitInfo.distance) continue;
                float s = -Mathf.Sign(At(dir, axis));
                var n = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0);
                hitInfo = new RaycastHit { collider = c, distance = near, point = origin + dir * near, normal = n };
                found = true;
            }
            return found;
        }

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        static Vector3 Clamp(Vector3 v, Vector3 lo, Vector3 hi) => new Vector3(Mathf.Clamp(v.x, lo.x, hi.x), Mathf.Clamp(v.y, lo.y, hi.y), Mathf.Clamp(v.z, lo.z, hi.z));

        /// <summary>
        /// Each collider is tested by its box, so the sphere finds rotated or round colliders a
        /// little earlier than Unity would.
        /// </summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = ~0)
        {
            int n = 0;
            foreach (var c in colliders)
            {
                if (n >= results.Length) break;
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                var closest = Clamp(position, b.min, b.max);
                if ((closest - position).sqrMagnitude <= radius * radius) results[n++] = c;
            }
            return n;
        }
    }
}
