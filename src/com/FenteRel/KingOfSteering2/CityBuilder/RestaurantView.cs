/*
 * Builds and runs the restaurant menu UI for one pack id. Start fills contentParent with one row
 * per item. Picking a row stores its index and opens the detail panel, whose buy button opens a
 * confirmation dialog. Confirming checks the coin balance and raises the static purchase event. It
 * then subtracts the price and, in the subtraction callback, logs analytics, hides the panels and
 * shows a success notice. Cancelling hides the panels and shows a cancel notice. Each step looks
 * the item up again by selectedItemIndex, which ties the steps together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public partial class RestaurantView : MonoBehaviour
    {
        // Delegates
        public delegate void OnRestaurantPurchaseSuccess(RestaurantItem item, bool success);

        // Event
        public static event OnRestaurantPurchaseSuccess onRestaurantPurchaseSuccess;

        // Raisers
        public static void RaiseOnRestaurantPurchaseSuccess(RestaurantItem item, bool success)
        {
            // The event is static, so every subscriber hears purchases from any RestaurantView.
            if (onRestaurantPurchaseSuccess != null)
                onRestaurantPurchaseSuccess(item, success);
        }

        public RectTransform contentParent;
        [SerializeField] private GameObject itemPrefab;
        /// <summary>
        /// ShowView and HideView tween all of these together.
        /// </summary>
        public UIMotionTween[] tweens;
        public RestaurantSelectedItemView selectionOptionView;
        /// <summary>
        /// Read in Start and in GetItemAt. Changing it after Start leaves the rows from the old
        /// pack in place while lookups use the new one.
        /// </summary>
        public string packId;
        /// <summary>
        /// Set in OnSelectItem and read by OnPurchaseItem and OnBuyItem.
        /// </summary>
        private int selectedItemIndex = 0;


        private void Start()
        {
            // The list is built once at startup; ShowView doesn't rebuild it.
            RefreshListItem(InGameUIManager.Instance.restaurantItemPacks.GetRestaurantItemsByPackId(packId));
        }

        public void ShowView()
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].AnimatePanelIn();
            }
        }

        public void HideView()
        {
            // Hides the detail panel together with the main panels.
            selectionOptionView.HideView();
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].AnimatePanelOut();
            }
        }

        public void Initialize(RestaurantDetails fromShop)
        {
        }


        #region Editable Methods

        /// <summary>
        /// On Confirm Purchase
        /// </summary>
        void OnPurchaseItem()
        {
            RestaurantItem item = GetItemAt(selectedItemIndex);
            // The dialog receives OnBuyItem as its confirm action and OnCancelBuyItem as its
            // cancel action.
            AdditiveUIManager.instance.confirmationView.ShowView(GetPurchaseConfirmationString(item.GetItemName()), OnBuyItem, OnCancelBuyItem);
        }

        /// <summary>
        /// Returns the restaurant item at the index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        RestaurantItem GetItemAt(int index)
        {
            return InGameUIManager.Instance.restaurantItemPacks.GetRestaurantItemAt(packId, index); 
        }

        /// <summary>
        /// get purchase confirmation string from item
        /// </summary>
        /// <param name="itemToPurchase"></param>
        /// <returns></returns>
        public string GetPurchaseConfirmationString(string itemToPurchase)
        {
            // For English, the item name and " ?" are appended to the translated term. For
            // example, a term of "Buy " with the name "Tea" gives "Buy Tea ?".
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
                return I2.Loc.LocalizationManager.GetTermTranslation("DO_YOU_WANT_TO_PURCHASE") + itemToPurchase + " ?";
            else
            {
                // Other languages join the parts in reverse order with spaces: question mark, then
                // name, then term. The name arrives already fixed by GetItemName, and only the
                // question mark is fixed here.
                string stringLeftovers = I2.Loc.LocalizationManager.GetTermTranslation("DO_YOU_WANT_TO_PURCHASE");
                string questionMark = ArabicSupport.ArabicFixer.Fix("؟");
                string itemName = itemToPurchase;

                return questionMark + " " + itemName + " " + stringLeftovers;
            }
        }


        /// <summary>
        /// Clears the list view
        /// </summary>
        void ClearItemList()
        {
            // childCount is captured once. Destroy takes effect at the end of the frame, so child
            // indices stay valid during the loop.
            int childCount = contentParent.childCount;
            for (int i = 0;i < childCount;i++)
            {
                Destroy(contentParent.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Refreshes the shop item list
        /// /// </summary>
        /// <param name="items"></param>
        void RefreshListItem(List<RestaurantItem> items)
        {
            ClearItemList();

            int index = 0;
            foreach(RestaurantItem item in items)
            {
                // Each row is a new instance of itemPrefab under contentParent, reset to unit
                // scale and zero local position.
                GameObject inst = Instantiate(itemPrefab, contentParent);
                inst.transform.localScale = Vector3.one;
                inst.transform.localPosition = Vector3.zero;
                RestaurantUIItem shopItem = inst.GetComponent<RestaurantUIItem>();

                // Every row except the last shows a separator. For example, with 3 items, rows 0
                // and 1 get one and row 2 does not. Row clicks come back to OnSelectItem with the
                // row's index.
                shopItem.Initialize(index, item, OnSelectItem,(index == items.Count - 1 ? false : true));
                index++;
            }
        }

        /// <summary>
        /// On Select Item From List
        /// </summary>
        /// <param name="itemIndex"></param>
        void OnSelectItem(int itemIndex)
        {
            // Remembered so that the confirm and buy steps act on this same item.
            selectedItemIndex = itemIndex;

            // show the selection view
            selectionOptionView.Initialize(itemIndex, GetItemAt(itemIndex), OnPurchaseItem);
            // The detail panel is refilled before it is shown, so it always displays the latest
            // pick.
            selectionOptionView.ShowView();
        }

        /// <summary>
        /// On Buying Item
        /// </summary>
        void OnBuyItem()
        {
            // Looks the item up again by index instead of reusing the object from the dialog step.
            RestaurantItem item = GetItemAt(selectedItemIndex);

            // check if player has enough coins
            if (DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin) >= item.itemPrice)
            {
                // Raised as soon as the balance check passes, before the subtraction and its
                // callback run.
                RaiseOnRestaurantPurchaseSuccess(item, true);

                

                // take money from player
                DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Coin,item.itemPrice, (isSuccess, updatedAmount)=> {
                    // on analytics
                    AnalyticsManager.Instance.LogOnPurchaseItemFromShop(item.itemName);
                    // close the ui
                    HideView();

                    AdditiveUIManager.instance.informationView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("CONGRATULATIONS"), I2.Loc.LocalizationManager.GetTermTranslation("PURCHASE_SUCCESS"), 2.5f);


                }, true);  
            }
            else
                AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("NOT_ENOUGH_MONEY"),false);
        }

        /// <summary>
        /// On Cancel Buying
        /// </summary>
        void OnCancelBuyItem()
        {   
            // Cancelling in the dialog hides the whole menu, not only the detail panel.
            HideView();
            AdditiveUIManager.instance.informationView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("OPPS"), I2.Loc.LocalizationManager.GetTermTranslation("PURCHASE_HAS_BEEN_CANCELED"), 2.5f);
        }


        #endregion

    }
}
