/*
 * A single row in the shop list: Initialize copies a ShopItem's localized name, price and sprite
 * into the UI and stores the index and the select callback, and OnSelectItem later hands that
 * index back to the callback. Initialize must run first, since invoking the unset callback would
 * throw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using com.FenteRel.KingOfSteering2.CityBuilder;

public partial class ShopUIItem : MonoBehaviour
{
    public int itemIndex;
    public Image itemImage;
    public Text itemNameText;
    public Text itemPriceText;
    [SerializeField] private GameObject speratorImage;

    public int itemPrice;

    private Action<int> selectItemAction;
    
    #region System Methods
    public void Initialize(int index, ShopItem item, Action<int> selectItemAction,bool separatorState)
    {
        this.itemIndex = index;

        itemNameText.text = item.GetItemName();
        itemPrice = item.itemPrice;
        itemPriceText.text = itemPrice.ToString();
        itemImage.sprite = item.itemSprite;
        ToggleSperator(separatorState);
        this.selectItemAction = selectItemAction;
    }

    public void ToggleSperator(bool state)
    {
        speratorImage.SetActive(state);
    }
    public void OnSelectItem()
    {
        selectItemAction(itemIndex);
    }    
    #endregion
}
