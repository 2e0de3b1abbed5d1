// Stand-in for Unity UI's scroll and layout components and RectTransformUtility: state, and screen-to-rectangle conversions by plain math.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // The ray through the screen point (straight into the screen without a camera) meets the rectangle's plane.
            Vector3 from = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Vector3 dir = cam == null ? Vector3.forward : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) - from;
            Vector3 normal = rect.rotation * Vector3.forward;
            float d = Vector3.Dot(dir, normal);
            worldPoint = Vector3.zero;
            if (Mathf.Abs(d) < 1e-6f) return false;
            worldPoint = from + dir * (Vector3.Dot(rect.position - from, normal) / d);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            bool hit = ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world);
            localPoint = hit ? (Vector2)rect.InverseTransformPoint(world) : Vector2.zero;
            return hit;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var p)) return false;
            var r = rect.rect;
            return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height;
        }
    }
}

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public Vector2 velocity { get; set; }

        // Content anchored at the top of the view: y = 0 shows its top (1), y = hidden height shows its bottom (0).
        float HiddenHeight => content.rect.height - (viewport != null ? viewport : (RectTransform)transform).rect.height;
        public float verticalNormalizedPosition
        {
            get { float h = HiddenHeight; return h <= 0 ? (content.anchoredPosition.y > 0 ? 0f : 1f) : 1f - content.anchoredPosition.y / h; }
            set { float h = Mathf.Max(HiddenHeight, 0f); content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1f - value) * h); velocity = Vector2.zero; }
        }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    /// <summary>
    /// Holds its settings only: unlike Unity's GridLayoutGroup, it never places or sizes the
    /// children.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Constraint constraint { get; set; }
    }

    /// <summary>
    /// Empty in this stub, so nothing is resized; Unity's fitters set the size from the content or
    /// an aspect ratio.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour { }
    public class AspectRatioFitter : UIBehaviour { }

    public static class LayoutUtility
    {
        /// <summary>
        /// Gives the rectangle's current height in this stub, where Unity computes the preferred
        /// height from the layout elements.
        /// </summary>
        public static float GetPreferredHeight(RectTransform rect) => rect.rect.height;
    }
}
