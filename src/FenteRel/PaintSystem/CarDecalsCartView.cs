/*
 * Runs the checkout cart for decal layers that have not been paid for. Show collects the unpaid
 * layers from CarPaintManager, sizes the vertical looping list to them, and sums their coin prices
 * into m_TotalCost. OnPay either starts the coin payment or sends the player to the coin shop. A
 * successful deduction calls back into OnCheckoutDone, which marks every listed layer as paid,
 * saves locally, pushes the car data to the server and closes the cart.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.ForbiddenByte.OSA.CustomParams;
using Com.ForbiddenByte.OSA.DataHelpers;
using Com.ForbiddenByte.OSA.Util;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using Newtonsoft.Json;
using I2.Loc;


namespace FenteRel.PaintSystem
{
    public class CarDecalsCartView : MonoBehaviour
    {
        public LoopVerticalScrollRect decalsCartScrollRect;
        public List<DecalLayer> decalLayers;

        public Text coinCostText;

        /// <summary>
        /// Sum of the coin prices of the layers in decalLayers, held as an anti-cheat obscured int
        /// so the plain value is not kept in memory; it is only recomputed by SetCostAndAdCount.
        /// </summary>
        private ObscuredInt m_TotalCost;

        /// <summary>
        /// decalLayers is replaced from CarPaintManager on every open, so the cart always reflects
        /// the unpaid layers at that moment, and the total is computed after the list is set.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);

            decalLayers = CarPaintManager.Instance.GetAllUnPaidDecalLayers();
            decalsCartScrollRect.totalCount = decalLayers.Count;
            decalsCartScrollRect.RefreshCells();
            decalsCartScrollRect.RefillCells(0);

            SetCostAndAdCount();
        }

        /// <summary>
        /// Dropping totalCount to 0 and refilling releases every cell before the object is
        /// deactivated, and the release lets Resources.UnloadUnusedAssets free preview sprites that
        /// no cell still uses.
        /// </summary>
        public void Hide()
        {
            decalsCartScrollRect.totalCount = 0;
            decalsCartScrollRect.RefreshCells();
            decalsCartScrollRect.RefillCells(0);

            gameObject.SetActive(false);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Looks up each layer's decal by pack id and decal id and adds its coin price; for
        /// example, layers priced 50, 0 and 25 give a total of 75, and an empty cart gives 0.
        /// </summary>
        private void SetCostAndAdCount()
        {
            m_TotalCost = 0;
            foreach (DecalLayer decalLayer in decalLayers)
                m_TotalCost += CarPaintManager.Instance.GetDecalByIdAndPackId(decalLayer.DecalPackId, decalLayer.DecalId).coin;

            coinCostText.text = m_TotalCost.ToString();
        }

        /// <summary>
        /// A zero total skips the currency call and reports success directly, so free decals still
        /// go through the same paid-marking path.
        /// </summary>
        private void PayByCoin()
        {
            if (m_TotalCost > 0)
            {
                DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Coin, m_TotalCost, OnCheckoutDone, true);
            }
            else
            {
                OnCheckoutDone(true, 0);
            }
        }

        /// <summary>
        /// Runs only after the currency deduction reports back; on failure nothing is marked paid
        /// and the cart stays open.
        /// </summary>
        void OnCheckoutDone(bool isSuccess, int duductedAmount)
        {
            if (isSuccess)
            {
                Debug.Log("Checkout done");
                foreach (DecalLayer decalLayer in decalLayers)
                {
                    decalLayer.IsPaid = true;
                }

                CarPaintManager.Instance.SaveData();
                DataManager.Instance.UpdateSelectedCarDataOnServer();

                Hide();
            }
            else
            {
                Debug.Log("Checkout Fail");
            }
        }

        public void OnClose()
        {
            Hide();
        }

        /// <summary>
        /// Compares the current coin balance with the cached total; for a balance of 40 and a total
        /// of 75, it shows the localized not-enough-money message and then opens the coin purchase
        /// view instead of paying.
        /// </summary>
        public void OnPay()
        {
            if (DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin) >= m_TotalCost)
            {
                PayByCoin();
            }
            else
            {
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("NOT_ENOUGH_MONEY"), false, 1.5f, null);
                AdditiveUIManager.instance.iapView.ShowCoinView();
            }
        }
    }
}
