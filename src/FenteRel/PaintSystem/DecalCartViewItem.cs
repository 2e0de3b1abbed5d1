/*
 * Fills one cart cell with a placed decal's name, coin price and preview sprite: it looks the
 * decal up by pack and id through CarPaintManager and loads the preview from Resources in the
 * background while a loader image shows.
 */
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2;

namespace FenteRel.PaintSystem
{
    public class DecalCartViewItem : MonoBehaviour
    {
        public Image previewImage;
        public Text decalNameText;
        public Text coinText;
        public Image loaderImage;
        private Decal m_Decal;
        private DecalLayer m_DecalLayer;
        public int m_Index = -1;

        private System.Collections.IEnumerator LoadPreviewImageAsync()
        {
            loaderImage.enabled = true;
            //Load the asset
            ResourceRequest handle = Resources.LoadAsync<Sprite>(m_DecalLayer.DecalPath);
            
            // Wait for the load operation to complete
            yield return handle;
        
            // Apply the asset
            previewImage.sprite = (Sprite)handle.asset;
            
            loaderImage.enabled = false;
            previewImage.enabled = true;
        }

        void SetDecalLayerData()
        {
            m_Decal = CarPaintManager.Instance.GetDecalByIdAndPackId(m_DecalLayer.DecalPackId, m_DecalLayer.DecalId);
            decalNameText.text = m_Decal.decalName;
            coinText.text = m_Decal.coin.ToString();

            // Stopping by name first cancels any earlier load for this cell; a string
            // StopCoroutine affects only coroutines started with the same string.
            StopCoroutine("LoadPreviewImageAsync");
            StartCoroutine("LoadPreviewImageAsync");
        }

        void ScrollCellIndex(int idx)
        {
            m_Index = idx;
            // Binds the cell to entry idx of the cart view's decalLayers list, so idx must lie
            // inside that list.
            m_DecalLayer = UIManager.Instance.carDecalsView.carDecalsCartView.decalLayers[m_Index];
            SetDecalLayerData();
        }

        void ScrollCellReturn()
        {
            previewImage.sprite = null;
            previewImage.enabled = false;
            m_Index = -1;
        }
    }
}
