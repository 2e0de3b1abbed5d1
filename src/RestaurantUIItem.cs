/*
 * One row of the restaurant item list. Initialize fills the row's sprite, localized name and price
 * from a RestaurantItem and stores a callback. Clicking the row later reports its index back
 * through that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2.CityBuilder;

public partial class RestaurantUIItem : MonoBehaviour
{
    public int itemIndex;
    public Image itemImage;
    public Text itemNameText;
    public Text itemPriceText;
    [SerializeField] private GameObject speratorImage;
    public int itemPrice = 0;

    private System.Action<int> selectItemAction;

    public void Initialize(int index, RestaurantItem item, System.Action<int> selectItemAction, bool separatorState)
    {
        this.itemIndex = index;
        this.itemNameText.text = item.GetItemName();
        this.itemPrice = item.itemPrice;
        // The price is shown as the plain integer, so a price of 25 becomes the text "25".
        this.itemPriceText.text = itemPrice.ToString();
        this.itemImage.sprite = item.itemSprite;
        this.selectItemAction = selectItemAction;

        // A false state hides the divider image. RestaurantView passes false only for the last
        // row.
        ToggleSperator(separatorState);
    }

    public void ToggleSperator(bool state)
    {
        speratorImage.SetActive(state);
    }


    public void OnSelectItem()
    {
        // Initialize must have run first, because selectItemAction stays null until then.
        selectItemAction(itemIndex);
    }
}
