/*
 * Drives the shop panel: Initialize rebuilds one ShopUIItem row per item of the owning
 * ShopDetails, selecting a row fills and shows the selected-item view, its buy button opens a
 * yes/no confirmation, and confirming checks and spends coins. selectedItemIndex is the state
 * shared along this path, set on selection and read again when confirming and buying.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2.CityBuilder;
using I2.Loc;
using ArabicSupport;
namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public partial class ShopView : MonoBehaviour
    {
        public RectTransform contentParent;
        [SerializeField] private GameObject itemPrefab;
        public UIMotionTween[] tweens;
        public ShopSelectedItemView selectionOptionView;

        private ShopDetails containingShop;
        private int selectedItemIndex;

        #region System Methods
        public void ShowView()
        {
            for(int i=0;i< tweens.Length;i++)
            {
                tweens[i].AnimatePanelIn();
            }
        }

        public void HideView()
        {
            // Hides the selected-item panel too, so closing the shop also closes it.
            selectionOptionView.HideView();
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].AnimatePanelOut();
            }
        }

        public void Initialize(ShopDetails fromShop)
        {
            this.containingShop = fromShop;
            RefreshListItem(containingShop.GetShopItems());
        }

        /// <summary>
        /// Runs as the selected-item view's buy callback; the dialog's yes and no answers lead to
        /// OnBuyItem and OnCancelBuyItem.
        /// </summary>
        private void OnPurchaseItem()
        {
            ShopItem selectedShopItem = containingShop.GetItemAt(selectedItemIndex);
            AdditiveUIManager.instance.confirmationView.ShowView(GetPurchaseConfirmationString(selectedShopItem.GetItemName()), OnBuyItem, OnCancelBuyItem, ConfirmationDialogType.YesNo);
        }

        public string GetPurchaseConfirmationString(string itemToPurchase)
        {      
            // English reads phrase, item, then a spaced question mark; any other language builds
            // mark, item, phrase in that order, with the mark passed through ArabicFixer.
            if(LocalizationManager.CurrentLanguage == "English")
            {
                return LocalizationManager.GetTermTranslation("DO_YOU_WANT_TO_PURCHASE") + itemToPurchase + " ?";
            }
            else
            {
                string purchaseString = LocalizationManager.GetTermTranslation("DO_YOU_WANT_TO_PURCHASE");
                string bracket = ArabicFixer.Fix("؟");
                return bracket + " " + itemToPurchase + " " + purchaseString;
            }            
        }

        private void ClearItemList()
        {
            // Destroy takes effect at the end of the frame, so the child count and the child
            // indices stay stable while the loop runs.
            int count = contentParent.childCount;
            for (int i = 0; i < count; i++)
            {
                Destroy(contentParent.GetChild(i).gameObject);
            }
        }

        private void RefreshListItem(List<ShopItem> items)
        {
            ClearItemList();

            int itemIndex = 0;
            foreach (ShopItem item in items)
            {
                var itemInstance = Instantiate(itemPrefab, contentParent);
                itemInstance.transform.localScale =  Vector3.one;
                itemInstance.transform.localPosition = Vector3.zero;

                // The last argument hides the separator only on the final row: with three items,
                // rows 0 and 1 show it and row 2 does not.
                itemInstance.GetComponent<ShopUIItem>().Initialize(itemIndex,item, OnSelectItem, (items.Count -1) != itemIndex);
                itemIndex++;
            }
        }

        private void OnSelectItem(int itemIndex)
        {
            selectedItemIndex = itemIndex;
            selectionOptionView.Initialize(itemIndex, containingShop.GetItemAt(itemIndex), OnPurchaseItem);
            selectionOptionView.ShowView();
            containingShop.OnSelectItem(selectedItemIndex);
        }

        private void OnBuyItem()
        {
            ShopItem selectedItem = containingShop.GetItemAt(selectedItemIndex);
            // Coins are compared to the price before anything changes; when the balance is short,
            // only a message shows and the shop panel stays open.
            if (DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin) >= selectedItem.itemPrice)
            {
                // The shop is told of the purchase before the subtraction call is made, not from
                // inside its callback.
                containingShop.OnPurchaseShopItem();
                DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Coin, selectedItem.itemPrice, (isSuccess, updatedAmount) =>
                {
                    AnalyticsManager.Instance.LogOnPurchaseItemFromShop(selectedItem.itemName);
                    HideView();
                    AdditiveUIManager.instance.informationView.ShowView(LocalizationManager.GetTermTranslation("CONGRATULATIONS"), LocalizationManager.GetTermTranslation("PURCHASE_SUCCESS"), 2.5f, true);
                }, true);
            }
            else
            {                
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("NOT_ENOUGH_MONEY"), false, 1.5f, null);
            }
        }

        private void OnCancelBuyItem()
        {
            containingShop.OnCancelPurhcase();
            HideView();
            AdditiveUIManager.instance.informationView.ShowView(LocalizationManager.GetTermTranslation("OPPS"), LocalizationManager.GetTermTranslation("PURCHASE_HAS_BEEN_CANCELED"), 2.5f, true);
        }
        #endregion
    }
}
