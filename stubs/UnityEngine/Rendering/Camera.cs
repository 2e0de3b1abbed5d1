// Stand-in for Unity's Camera: its fields as state, and screen, viewport and world conversions by a plain projection from its transform.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Conversions use only the transform, the projection settings and the target texture's or
    /// screen's size.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var cams = EngineHost.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToList();
                // Falls back to any enabled camera when none is tagged MainCamera, where Unity
                // returns null.
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        /// <summary>Nothing is drawn here.</summary>
        public void Render() { }

        int Width => targetTexture != null ? targetTexture.width : Screen.width;
        int Height => targetTexture != null ? targetTexture.height : Screen.height;

        /// <summary>Half the view's height at the given depth, in world units.</summary>
        float HalfHeight(float depth) => orthographic ? orthographicSize : depth * System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(l.z), aspect = (float)Width / Height;
            return h == 0 ? new Vector3(0.5f, 0.5f, l.z) : new Vector3(0.5f + l.x / (2 * h * aspect), 0.5f + l.y / (2 * h), l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Width, v.y * Height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z), aspect = (float)Width / Height;
            var l = new Vector3((position.x / Width - 0.5f) * 2 * h * aspect, (position.y / Height - 0.5f) * 2 * h, position.z);
            return transform.position + transform.rotation * l;
        }
    }
}
