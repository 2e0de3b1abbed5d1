/*
 * Shows the decal category strip and sizes its horizontal looping list to the number of entries in
 * CarPaintManager's decal data, starting from the first cell each time it is opened.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.ForbiddenByte.OSA.CustomParams;
using Com.ForbiddenByte.OSA.DataHelpers;
using Com.ForbiddenByte.OSA.Util;
using Newtonsoft.Json;

namespace FenteRel.PaintSystem
{
    public class CarDecalsCategoryView : MonoBehaviour
    {
        public LoopHorizontalScrollRect decalsCategoryScrollRect;

        public void Show()
        {
            gameObject.SetActive(true);
            FillCategory();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The list holds one cell per entry in decalData.decals, so the cells read their content
        /// by index from that same collection.
        /// </summary>
        void FillCategory()
        {
            decalsCategoryScrollRect.totalCount = CarPaintManager.Instance.decalData.decals.Count;
            decalsCategoryScrollRect.RefreshCells();
            decalsCategoryScrollRect.RefillCells(0);
        }
    }
}
