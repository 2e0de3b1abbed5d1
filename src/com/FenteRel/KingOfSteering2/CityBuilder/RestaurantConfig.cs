/*
 * An asset that holds restaurant item packs, with lookups that find a pack by id and return one of
 * its items, that item's prefab or sprite, or the pack's item list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder {
    public class RestaurantConfig : ScriptableObject {
        public List<RestaurantItemPack> restaurantItemPacks;

        public GameObject GetRestaurantItemPrefabAt(string packID, int index) {
            // First throws when no pack has the id and takes the earliest pack when ids repeat; a
            // bad index throws out of range.
            return restaurantItemPacks.First(x => x.restaurantItemPackId == packID).items[index].itemPrefab;
        }

        public RestaurantItem GetRestaurantItemByName(string packID, string name) {
            return restaurantItemPacks.First(x => x.restaurantItemPackId == packID).items.First(y => y.itemName == name);
        }

        public RestaurantItem GetRestaurantItemAt(string packID, int index) {
            return restaurantItemPacks.First(x => x.restaurantItemPackId == packID).items[index];
        }

        public Sprite GetItemImageAt(string packID, int index) {
            return restaurantItemPacks.First(x => x.restaurantItemPackId == packID).items[index].itemSprite;
        }

        public List<RestaurantItem> GetRestaurantItemsByPackId(string packID) {
            return restaurantItemPacks.First(x => x.restaurantItemPackId == packID).items;
        }
    }
}
