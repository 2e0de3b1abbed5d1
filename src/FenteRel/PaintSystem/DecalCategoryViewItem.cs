/*
 * Shows one decal category in a scrolling list. Binding an index loads that category's name and
 * preview sprite. A click stores the index as the selected category and swaps the category view
 * for the decal list view, and returning the cell unloads its sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;

namespace FenteRel.PaintSystem
{
    public partial class DecalCategoryViewItem : MonoBehaviour
    {
        public Text categoryNameText;
        public Image previewImage;
        public Image loaderImage;
        [SerializeField] private GameObject loaderRotateObject;
        DecalPreviewData m_DecalPreviewData;

        private int m_Index = -1;

        public DecalPreviewData DecalPreviewData
        {
            get{ return m_DecalPreviewData;}
            set{ m_DecalPreviewData = value;}
        }

        void Start()
        {
        }

        void Update()
        {
        }

        private System.Collections.IEnumerator LoadPreviewImageAsync()
        {
            loaderRotateObject.SetActive(true);
            loaderImage.enabled = true;
            var handle = Resources.LoadAsync<Sprite>(m_DecalPreviewData.resourcePath);
            // Polls once per frame until the Resources load finishes, keeping the spinner and
            // loader image shown meanwhile.
            while (!handle.isDone)
            {
                yield return null;
            }
            loaderRotateObject.SetActive(false);
            loaderImage.enabled = false;
            previewImage.enabled = true;
            previewImage.sprite = (Sprite)handle.asset;
        }

        public void OnDecalCategoryClick()
        {
            // A cell that was never bound, or has already been returned, passes -1 as the selected
            // category.
            int selectedDecalCategory = m_Index;
            CarDecalsView carDecalsView = UIManager.Instance.carDecalsView;
            carDecalsView.SelectedDecalCategory = selectedDecalCategory;
            carDecalsView.HideView<CarDecalsCategoryView>();
            carDecalsView.ShowView<CarDecalsListView>();
        }
        public void ScrollCellIndex(int idx)
        {
            m_Index = idx;
            m_DecalPreviewData = CarPaintManager.Instance.GetPreviewSpritePath(idx);
            categoryNameText.text = m_DecalPreviewData.name;
            StopCoroutine("LoadPreviewImageAsync");
            StartCoroutine("LoadPreviewImageAsync");
        }

        public void ScrollCellReturn()
        {
            // Releases the loaded sprite asset itself through Resources, not just this image's
            // reference to it.
            Resources.UnloadAsset(previewImage.sprite);
            previewImage.enabled = false;
            m_Index = -1;
            
        }

    }
}
