// Stand-in for Unity's renderers and lights: what they show is state (enabled, materials, sprite, flips, sorting, text); nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Renderer settings are only stored. A LineRenderer always keeps two points, since there is no
    /// positionCount to change that, and Light and Projector have no settings of their own.
    /// </summary>
    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public class Renderer : Component
    {
        Material[] shared;
        bool instanced;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        /// <summary>No mesh data here: the bounds are the object's unit box.</summary>
        public Bounds bounds => Collider.Box(transform, Vector3.zero, Vector3.one);

        /// <summary>The renderer's own copies of its materials, made on first use, as Unity does.</summary>
        public Material[] materials
        {
            get
            {
                shared ??= new[] { new Material { name = "Default-Material" } };
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
                return shared.ToArray();
            }
            set { shared = value?.ToArray(); instanced = true; }
        }
        public Material material => materials.FirstOrDefault();
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else positions[index] = position;
        }
    }

    public class TextMesh : Component { public string text { get; set; } = ""; }
    public class Light : Behaviour { }
    public class Projector : Behaviour { }
    public class LensFlare : Behaviour { public float brightness { get; set; } = 1f; }
}
