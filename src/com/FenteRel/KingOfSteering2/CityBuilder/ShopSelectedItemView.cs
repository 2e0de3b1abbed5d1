/*
 * Shows the chosen item's localized name, price and sprite in a tweened panel. Initialize stores
 * the buy callback, and OnBuyItem runs it before hiding the panel, so whatever the callback opens
 * appears while this panel animates out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public class ShopSelectedItemView : MonoBehaviour
    {
        public UIMotionTween tween;
        public Image itemImage;
        public Text itemNameText;
        public Text itemPriceText;

        public int itemIndex;
        public int itemPrice;

        private System.Action buyCallback;

        #region System Methods
        /// <summary>
        /// Must be called before OnBuyItem, since the callback is only set here.
        /// </summary>
        public void Initialize(int index, ShopItem item, System.Action buyCallback)
        {
            this.itemIndex = index;

            itemNameText.text = item.GetItemName();
            itemPrice = item.itemPrice;
            itemPriceText.text = itemPrice.ToString();
            itemImage.sprite = item.itemSprite;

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
            buyCallback();
            HideView();
        }
        #endregion
    }
}
