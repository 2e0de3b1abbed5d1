// Stand-in for the LoopScrollRect package: a scroll view that keeps only the cells that cover its view, made from itemPrefab, each told its index by the ScrollCellIndex message.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike the package's LoopScrollRect, which scrolls under the pointer, this class takes no
    /// drag, wheel or inertia input, so the content moves only when code changes
    /// content.anchoredPosition.
    /// </summary>
    public abstract class LoopScrollRect : UIBehaviour
    {
        public GameObject itemPrefab;
        public string prefabName;
        public int totalCount;
        public RectTransform content;
        public RectTransform viewport;
        public float contentSpacing;
        /// <summary>
        /// Only the grid's cellSize is read here, so each cell takes its own slot along the scroll
        /// axis, whereas the package adds a whole line of the grid's constraint count at a time.
        /// </summary>
        protected GridLayoutGroup m_GridLayout;
        protected int directionSign = 1;
        protected float threshold;
        protected int itemTypeStart, itemTypeEnd;
        readonly List<RectTransform> cells = new List<RectTransform>();
        readonly List<float> sizes = new List<float>();

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected override void Awake()
        {
            base.Awake();
            if (content != null) m_GridLayout = content.GetComponent<GridLayoutGroup>();
        }

        RectTransform View => viewport != null ? viewport : (RectTransform)transform;
        Vector2 ViewRect => new Vector2(View.rect.width, View.rect.height);
        float ViewSize => GetDimension(ViewRect);
        float ContentSize { get { float s = 0; foreach (var v in sizes) s += v; return s; } }

        public void ClearCells()
        {
            // Cells are destroyed here and new prefab instances are made later, whereas the
            // package returns cells to a pool and reuses them.
            foreach (var c in cells) if (c != null) Destroy(c.gameObject);
            cells.Clear(); sizes.Clear();
            itemTypeStart = itemTypeEnd = 0;
        }

        public void RefillCells(int offset = 0)
        {
            ClearCells();
            itemTypeStart = itemTypeEnd = Mathf.Clamp(offset, 0, Mathf.Max(totalCount, 0));
            if (content != null) content.anchoredPosition -= GetVector(GetDimension(content.anchoredPosition));
            while (ContentSize < ViewSize && NewItemAtEnd() > 0) { }
            Fill();
        }

        public void RefreshCells()
        {
            while (itemTypeEnd > totalCount && DeleteItemAtEnd() > 0) { }
            for (int i = 0; i < cells.Count; i++) cells[i].SendMessage("ScrollCellIndex", itemTypeStart + i, SendMessageOptions.DontRequireReceiver);
        }

        protected virtual void LateUpdate() => Fill();

        void Fill()
        {
            if (content == null) return;
            for (int guard = 0; guard < 1000; guard++)
            {
                float view = ViewSize, start = -directionSign * view / 2 + GetDimension(content.anchoredPosition), end = start + directionSign * ContentSize;
                var viewBounds = new Bounds(Vector3.zero, (Vector3)(GetVector(view) + Swap(ViewRect)));
                var contentBounds = new Bounds((Vector3)GetVector((start + end) / 2), (Vector3)(GetVector(Mathf.Abs(end - start)) + Swap(ViewRect)));
                if (!UpdateItems(viewBounds, contentBounds)) break;
            }
        }

        /// <summary>The size across the scroll axis, so that bounds are as wide as the view there.</summary>
        Vector2 Swap(Vector2 size) => size - GetVector(GetDimension(size));

        GameObject Prefab => itemPrefab != null ? itemPrefab : string.IsNullOrEmpty(prefabName) ? null : Resources.Load<GameObject>(prefabName);

        RectTransform NewCell(int index, bool atEnd)
        {
            var prefab = Prefab;
            if (prefab == null) return null;
            var cell = (RectTransform)Instantiate(prefab, content).transform;
            if (atEnd) { cells.Add(cell); sizes.Add(GetSize(cell)); } else { cells.Insert(0, cell); sizes.Insert(0, GetSize(cell)); }
            cell.SendMessage("ScrollCellIndex", index, SendMessageOptions.DontRequireReceiver);
            Place();
            return cell;
        }

        void Place()
        {
            float at = 0;
            for (int i = 0; i < cells.Count; i++)
            {
                cells[i].anchoredPosition = GetVector(directionSign * (at + sizes[i] / 2));
                at += sizes[i];
            }
        }

        protected float NewItemAtEnd()
        {
            if (itemTypeEnd >= totalCount || NewCell(itemTypeEnd, true) == null) return 0;
            itemTypeEnd++;
            return sizes[sizes.Count - 1];
        }

        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0 || NewCell(itemTypeStart - 1, false) == null) return 0;
            itemTypeStart--;
            content.anchoredPosition -= GetVector(directionSign * sizes[0]);
            return sizes[0];
        }

        protected float DeleteItemAtEnd()
        {
            if (cells.Count == 0) return 0;
            int last = cells.Count - 1;
            float size = sizes[last];
            Destroy(cells[last].gameObject);
            cells.RemoveAt(last); sizes.RemoveAt(last);
            itemTypeEnd--;
            return size;
        }

        protected float DeleteItemAtStart()
        {
            if (cells.Count == 0) return 0;
            float size = sizes[0];
            Destroy(cells[0].gameObject);
            cells.RemoveAt(0); sizes.RemoveAt(0);
            itemTypeStart++;
            content.anchoredPosition += GetVector(directionSign * size);
            Place();
            return size;
        }
    }

    [DisallowMultipleComponent]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item) => contentSpacing + (m_GridLayout != null ? m_GridLayout.cellSize.x : item.rect.width);
        protected override float GetDimension(Vector2 vector) => vector.x;
        protected override Vector2 GetVector(float value) => new Vector2(value, 0);

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            if (viewBounds.max.x > contentBounds.max.x - 1)
            {
                float size = NewItemAtEnd();
                if (size > 0) { threshold = Mathf.Max(threshold, size * 1.1f); changed = true; }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold) changed |= DeleteItemAtEnd() > 0;
            if (viewBounds.min.x < contentBounds.min.x + 1)
            {
                float size = NewItemAtStart();
                if (size > 0) { threshold = Mathf.Max(threshold, size * 1.1f); changed = true; }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold) changed |= DeleteItemAtStart() > 0;
            return changed;
        }
    }
}
