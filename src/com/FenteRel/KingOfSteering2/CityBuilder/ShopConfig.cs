/*
 * Holds the shop catalog as a ScriptableObject asset: packs keyed by id, each with an ordered item
 * list carrying name, sprite, price and prefab. Every ShopConfig lookup first finds the pack with
 * First, so an unknown pack id throws InvalidOperationException, and the indexed lookups throw on
 * an out-of-range index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public class ShopConfig : ScriptableObject
    {
        public List<ShopItemPack> shopItemPacks;

        #region System Methods

        public GameObject GetShopItemPrefabAt(string packID, int index)
        {
            return shopItemPacks.First(x => x.shopItemPackId == packID).items[index].itemPrefab;
        }

        public ShopItem GetShopItemByName(string packID, string name)
        {
            return shopItemPacks.First(x => x.shopItemPackId == packID).items.First(y => y.itemName == name);
        }

        public ShopItem GetShopItemAt(string packID, int index)
        {
            return shopItemPacks.First(x => x.shopItemPackId == packID).items[index];
        }

        public Sprite GetItemImageAt(string packID, int index)
        {
            return shopItemPacks.First(x => x.shopItemPackId == packID).items[index].itemSprite;
        }

        public List<ShopItem> GetShopItemsByPackId(string packID)
        {
            // Returns the pack's stored list itself, so changes made by callers alter the asset's
            // data.
            return shopItemPacks.First(x => x.shopItemPackId == packID).items;
        }
        #endregion
    }

    [Serializable]
    public class ShopItemPack
    {
        public string shopItemPackId;
        public List<ShopItem> items;

        #region System Methods
        public ShopItem GetItemAt(int index)
        {
            // Only an index past the end is caught and answered with null; a negative index still
            // throws.
            if (index >= items.Count)
            {
                Debug.Log("Item Not available at index : " + index);
                return null;
            }

            return items[index];
        }
        #endregion
    }

    [Serializable]
    public partial class ShopItem
    {
        public string itemName;
        public string itemNameArabic;
        public Sprite itemSprite;        
        public int itemPrice;
        public GameObject itemPrefab;

        #region System Methods
        public string GetItemName()
        {
            // Only the exact language name English yields itemName; every other current language
            // yields itemNameArabic.
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            {
                return itemName;
            }
            else
            {
                return itemNameArabic;
            }
        }
        #endregion
    }
}
