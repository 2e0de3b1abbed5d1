/*
 * Acts as one cell of the decal list, displaying a decal's preview, its price or a free tag, and a
 * loading spinner. When the looping list assigns the cell an index, it copies that decal's id,
 * tiling flag, price and preview path from CarDecalsListView.Decals and loads the preview sprite
 * asynchronously. A click turns the cell's data into the selected decal layer and opens the paint
 * controls. When the cell is released, its sprite is unloaded unless CarPaintManager lists the
 * path as a loaded resource.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace FenteRel.PaintSystem
{
    public partial class DecalViewItem : MonoBehaviour
    {
        public Image previewImage;
        public Text priceText;
        [SerializeField] private GameObject loaderRotateObject;
        [SerializeField] private GameObject freeTagCanvasGroup, priceCanvasGroup;
        private int m_Index = -1;
        private int m_Id = -1;

        private string m_DecalPreviewPath;
        private bool m_Tiled;
        private int m_Price;

        private CarDecalsView m_CarDecalsView;
        private CarDecalsView CarDecalsView
        {
            get
            {
                if (m_CarDecalsView == null)
                {
                    m_CarDecalsView = com.FenteRel.KingOfSteering2.UIManager.Instance.carDecalsView;
                }
                return m_CarDecalsView;
            }
        }

        /// <summary>
        /// Shows the spinner until Resources.LoadAsync finishes, then enables the image with the
        /// loaded sprite; a failed load leaves the sprite set to null.
        /// </summary>
        IEnumerator LoadPreviewImageAsync()
        {
            loaderRotateObject.SetActive(true);
            ResourceRequest rr = Resources.LoadAsync<Sprite>(m_DecalPreviewPath);
            yield return rr;
            loaderRotateObject.SetActive(false);

            previewImage.enabled = true;
            previewImage.sprite = rr.asset as Sprite;
        }

        /// <summary>
        /// Going through SelectedDecalLayer creates the layer if needed, which has to happen before
        /// SetDecalPreview reads the field. The preview then uses the scale and nonFlippable flag
        /// of the decal at m_Index, so the cell must still be bound.
        /// </summary>
        public void OnDecalClick()
        {
            CarDecalsView carDecalsView = com.FenteRel.KingOfSteering2.UIManager.Instance.carDecalsView;
            carDecalsView.SelectedDecalLayer.Set((int)carDecalsView.carDecalsListView.Decals.id, m_Id, CarPaintManager.Instance.Layer, m_DecalPreviewPath, m_Tiled);
            carDecalsView.HideView<CarDecalsListView>();
            carDecalsView.ShowView<CarDecalsPaintView>();
            carDecalsView.SetDecalPreview(carDecalsView.carDecalsListView.Decals.decals[m_Index].scale, (bool)carDecalsView.carDecalsListView.Decals.decals[m_Index].nonFlippable);
        }

        /// <summary>
        /// Receives the data index the looping list assigns to this cell and caches that decal's
        /// fields, because a reused cell moves from one decal to another.
        /// </summary>
        void ScrollCellIndex(int idx)
        {
            m_Index = idx;
            Decals decal = CarDecalsView.carDecalsListView.Decals;

            m_Id = (int)decal.decals[idx].id;
            m_Tiled = (bool)decal.decals[idx].tiled;
            m_Price = (int)decal.decals[idx].coin;
            // The resource path is the category's resourcePath with the decal name appended, so
            // resourcePath needs to end with whatever separator the Resources folder layout
            // requires.
            m_DecalPreviewPath = decal.resourcePath + (string)decal.decals[idx].decalName;

            if (m_Price > 0)
            {
                freeTagCanvasGroup.SetActive(false);
                priceCanvasGroup.SetActive(true);
                priceText.text = m_Price.ToString();
            }
            else
            {
                priceCanvasGroup.SetActive(false);
                freeTagCanvasGroup.SetActive(true);
            }

            // The string form is used so that StopCoroutine can cancel an earlier load still
            // running on this reused cell before the new load starts; otherwise an older sprite
            // could arrive after the new one.
            StopCoroutine("LoadPreviewImageAsync");
            StartCoroutine("LoadPreviewImageAsync");
        }

        /// <summary>
        /// Runs when the cell leaves the list. Sprites whose path CarPaintManager has marked as
        /// loaded are kept, because that manager may still use them. The image is then cleared and
        /// the index reset to -1.
        /// </summary>
        void ScrollCellReturn()
        {
            if(!CarDecalsView.ResourcesLoaded(m_DecalPreviewPath))
            {
                Resources.UnloadAsset(previewImage.sprite);
            }

            previewImage.sprite = null;
            previewImage.enabled = false;
            m_Index = -1;
        }
    }
}
