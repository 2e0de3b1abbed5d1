/*
 * Serializable menu data. A pack groups items under an id, and each item holds an English name, an
 * Arabic name, a sprite, an integer price and a prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    [System.Serializable]
    public class RestaurantItemPack
    {
        public string restaurantItemPackId;
        public List<RestaurantItem> items;


        // default constructor
        public RestaurantItemPack() { }

        /// <summary>
        /// Gets shop item at the specified index
        /// </summary>
        /// <param name="index">The index.</param>
        public RestaurantItem GetItemAt(int index)
        {
            // Any index at or past Count logs a message and returns null, so callers must handle
            // null. For example, with 3 items, index 3 returns null.
            if (index >= items.Count)
            {
                Debug.Log("Item Not available at index : " + index);
                return null;
            }
            return items[index];
        }
    }

    [System.Serializable]
    public class RestaurantItem
    {
        public string itemName;
        public string itemNameArabic;
        public Sprite itemSprite;
        public int itemPrice;
        public GameObject itemPrefab;



        // default constructor
        public RestaurantItem() {}

        public string GetItemName()
        {
            // This is an exact string match. Any language other than "English" returns the Arabic
            // name passed through ArabicFixer.Fix.
            if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
                return itemName;
            else
                return ArabicSupport.ArabicFixer.Fix(itemNameArabic); 
        }

    }
}
