/*
 * Detail panel for the chosen item. Initialize copies the item's sprite, localized name and price
 * and stores a buy callback. ShowView and HideView tween the panel in and out, and OnBuyItem runs
 * the callback and then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public class RestaurantSelectedItemView : MonoBehaviour
    {
        public UIMotionTween tween; 
        public Image itemImage;
        public Text itemNameText;
        public Text itemPriceText;

        /// <summary>
        /// Both values are copied during Initialize. For example, a price of 30 is kept here and
        /// shown as the text "30".
        /// </summary>
        public int itemIndex = 0;
        public int itemPrice = 0;

        private System.Action buyCallback;

        public void Initialize(int index, RestaurantItem item, System.Action buyCallback)
        {
            this.itemIndex = index;
            this.itemNameText.text = item.GetItemName();
            this.itemPrice = item.itemPrice;
            this.itemPriceText.text = itemPrice.ToString();
            this.itemImage.sprite = item.itemSprite;
            this.buyCallback = buyCallback;
        }

        public void ShowView()
        {
            tween.AnimatePanelIn();
        }

        public void HideView()
        {
            tween.AnimatePanelOut();
        }

        public void OnBuyItem()
        {
            // Initialize must have run first or buyCallback is null. In RestaurantView this
            // callback opens the purchase confirmation dialog before the panel hides.
            buyCallback();
            HideView();
        }
    }
}
