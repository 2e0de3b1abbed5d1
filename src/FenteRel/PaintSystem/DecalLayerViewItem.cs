/*
 * Shows one decal layer of the currently selected car layer in a reorderable list. Its m_Index
 * points into CarPaintManager.decalLayerData[Layer]. The sort buttons swap the cell with a
 * neighbour in the hierarchy, swap the two cells' indices and ask CarDecalsView to reorder the
 * data to match, while delete passes the index on. RefreshSorting hides the left arrow on the
 * first cell and the right arrow on the last.
 */
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;

namespace FenteRel.PaintSystem
{
    public partial class DecalLayerViewItem : MonoBehaviour
    {
        public Image previewImage;
        [SerializeField] private GameObject loaderRotateObject;
        [SerializeField] private GameObject leftSortCanvasGroup, rightSortCanvasGroup;
        CarDecalsView m_CarDecalsView;
        public string m_DecalPreviewPath;
        public int m_Index = -1;

        public int Index
        {
            get{return m_Index;}
        }

        public string Layer
        {
            // Read from the manager on every access, so all lookups follow whichever layer is
            // current.
            get{return CarPaintManager.Instance.Layer;}
        }

        void Awake()
        {
            m_CarDecalsView = UIManager.Instance.carDecalsView;
        }

        void RefreshSorting()
        {
            leftSortCanvasGroup.SetActive(transform.GetSiblingIndex() != 0);
            // The right arrow hides when the sibling index equals the data count minus one; with 4
            // layers, that is the cell at sibling 3.
            rightSortCanvasGroup.SetActive(transform.GetSiblingIndex() != CarPaintManager.Instance.decalLayerData[Layer].Count - 1);
        }

        private System.Collections.IEnumerator LoadPreviewImageAsync()
        {
            loaderRotateObject.SetActive(true);
            var handle = Resources.LoadAsync<Sprite>(m_DecalPreviewPath);
            while (!handle.isDone)
            {
                yield return null;
            }
            loaderRotateObject.SetActive(false);
            previewImage.enabled = true;
            previewImage.sprite = (Sprite)handle.asset;
        }

        public void OnDecalLayerClicked()
        {
            
        }

        public void OnSortRight()
        {
            int sibIndex = transform.GetSiblingIndex();
            transform.SetSiblingIndex(sibIndex + 1);

            // After the move right, the neighbour that was at sibIndex+1 now sits at sibIndex, so
            // GetChild(sibIndex) fetches it. From sibling 2 with index 2 and a neighbour with
            // index 3, this cell takes 3, the neighbour takes 2, and SortDecalLayer receives (3,
            // 2).
            DecalLayerViewItem item = transform.parent.GetChild(sibIndex).GetComponent<DecalLayerViewItem>();
            int previousIndex = m_Index;
            m_Index = item.Index;
            item.SortingChange(previousIndex);

            m_CarDecalsView.SortDecalLayer(Layer, m_Index, previousIndex);

            RefreshSorting();
        }

        public void OnSortLeft()
        {
            int sibIndex = transform.GetSiblingIndex();
            transform.SetSiblingIndex(sibIndex - 1);

            // The same swap to the left: the former neighbour now occupies sibIndex.
            DecalLayerViewItem item = transform.parent.GetChild(sibIndex).GetComponent<DecalLayerViewItem>();
            int previousIndex = m_Index;
            m_Index = item.Index;
            item.SortingChange(previousIndex);

            m_CarDecalsView.SortDecalLayer(Layer, m_Index, previousIndex);
            RefreshSorting();
        }

        public void OnDeleteLayer()
        {
            m_CarDecalsView.DeleteDecalLayer(Layer, m_Index);
        }

        void ScrollCellIndex(int idx)
        {
            m_Index = idx;
            m_DecalPreviewPath = CarPaintManager.Instance.decalLayerData[Layer][idx].DecalPath;
            StopCoroutine("LoadPreviewImageAsync");
            StartCoroutine("LoadPreviewImageAsync");
            RefreshSorting();
        }

        void ScrollCellReturn()
        {
            // The sprite is unloaded only when CarDecalsView.ResourcesLoaded reports false for
            // this path.
            if (!m_CarDecalsView.ResourcesLoaded(m_DecalPreviewPath))
            {
                Resources.UnloadAsset(previewImage.sprite);
            }
            
            previewImage.sprite = null;
            previewImage.enabled = false;
            m_Index = -1;
        }
        void SortingChange(int index)
        {
            m_Index = index;
            RefreshSorting();
        }
    }
}
