/*
 * Shows the decals of the category chosen in CarDecalsView as a horizontal looping list. Show
 * fetches that category's Decals from CarPaintManager and sizes the list to it, and each cell
 * reads its data by index through the Decals property.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.ForbiddenByte.OSA.CustomParams;
using Com.ForbiddenByte.OSA.DataHelpers;
using Com.ForbiddenByte.OSA.Util;
using com.FenteRel.KingOfSteering2;

namespace FenteRel.PaintSystem
{
    public class CarDecalsListView : MonoBehaviour
    {
        public LoopHorizontalScrollRect decalsListScrollRect;
        public DecalCategoryViewItem decalCategoryItemView;
        private Decals m_Decals;
        /// <summary>
        /// Read by the list cells when they bind an index and when a decal is clicked; it is set
        /// only in Show, so it holds null until the view has been shown once.
        /// </summary>
        public Decals Decals { get { return m_Decals; } }

        /// <summary>
        /// SelectedDecalCategory must already be set before this runs, because the category is
        /// fetched on every open.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            m_Decals = CarPaintManager.Instance.GetDecals(UIManager.Instance.carDecalsView.SelectedDecalCategory);
            FillDecals();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        void FillDecals()
        {
            decalsListScrollRect.totalCount = m_Decals.decals.Count;
            decalsListScrollRect.RefreshCells();
            decalsListScrollRect.RefillCells(0);
        }

        public void OnBackToDecalCategory()
        {
            Hide();
            UIManager.Instance.carDecalsView.ShowView<CarDecalsCategoryView>();
        }
    }

}
