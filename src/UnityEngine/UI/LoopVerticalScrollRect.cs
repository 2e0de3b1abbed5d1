/*
 * Specializes LoopScrollRect for vertical scrolling. Item size is the content spacing plus either
 * the grid cell height or the item's preferred height, and GetDimension and GetVector map the
 * shared scroll logic onto the y axis. UpdateItems compares the view and content bounds at both
 * edges, adds or removes at most one item per edge per call, and reports whether anything changed.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    [DisallowMultipleComponent] [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();
            directionSign = -1;
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // If a GridLayoutGroup uses any constraint other than FixedColumnCount, this only logs
            // an error; setup still continues.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }
        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // An item is added as soon as the content's bottom edge comes within 1 unit of the
            // view's bottom edge.
            if (viewBounds.min.y < contentBounds.min.y + 1)
            {
                // add 1 item to bottom
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    // Instantiantiate and Destroy cause CPU spike
                    if(threshold < size)
                    {
                        // Removal waits until the content overhangs the view by more than
                        // threshold, which grows to 1.1 times the largest item added. For example,
                        // a 100-unit item sets it to 110, so a just-added item is not deleted
                        // again on the next call.
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // remove 1 item from bottom
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            if (viewBounds.max.y > contentBounds.max.y - 1)
            {
                // add 1 item to top
                float size = NewItemAtStart();
                if (size > 0)
                {
                    // Instantiantiate and Destroy cause CPU spike
                    if(threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                // remove 1 item from top
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }
            return changed;
        }
    }
}
