/*
 * Runs one shop counter in the same pattern as RestaurantDetails. Reaching the keeper hides the
 * trigger renderer and raises a static event asking the UI to list the pack's items. Each item
 * choice spawns one preview under itemContainer, and purchase or cancel shows the trigger again
 * after four seconds. Unlike the restaurant, it opens and closes an optional door on enter and
 * leave, and it neither freezes nor moves the player. Enabled instances answer GameManager id
 * lookups by shopIndentifier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public partial class ShopDetails : MonoBehaviour
    {
        /// <summary>
        /// Every item lookup in InGameUIManager's shop packs uses this id.
        /// </summary>
        public string supportedItemsPackId;
        public ShopDoor shopDoor;
        /// <summary>
        /// Compared against lookup ids in GameManager_getShopWithId and copied into the ItemKeeper
        /// on purchase.
        /// </summary>
        public int shopIndentifier;
        /// <summary>
        /// Its MeshRenderer is hidden during an interaction and restored by the delayed coroutine.
        /// </summary>
        public GameObject interactionTrigger;
        [SerializeField] private GameObject itemContainer;


        private PlayerControlNetwork interactingPlayer;
        private GameObject generatedItemObject;
        /// <summary>
        /// The index last chosen in OnSelectItem.
        /// </summary>
        private int selectedItemId;


        #region Event Implementation
        // delegate type for show shop item list event
        public delegate void OnShowShopItemList(ShopDetails containingShop);
        // show shop item list event instance
        public static event OnShowShopItemList onShowShopItemList;
        /// <summary>
        /// show shop item list event invoker function
        /// </summary>
        /// <param name="containingShop"> Which shop? </param>
        private void RaiseOnShowShopItemList(ShopDetails containingShop)
        {
            // The event is static, so every subscriber hears every shop's request and receives the
            // sender.
            if (onShowShopItemList != null)
                onShowShopItemList(containingShop);
        }


        private void OnEnable()
        {
            // Subscribed only while enabled, so disabled shops don't answer lookups. The matching
            // removal in OnDisable keeps destroyed objects from being called.
            GameManager.getShopWithId += GameManager_getShopWithId;
        }

        private void OnDisable()
        {
            GameManager.getShopWithId -= GameManager_getShopWithId;
        }

        #endregion


        /// <summary>
        /// Mandatory method for requesting Shop Item List
        /// </summary>
        /// <returns></returns>
        public List<ShopItem> GetShopItems()
        {
            return InGameUIManager.Instance.shopItemPacks.GetShopItemsByPackId(supportedItemsPackId);
        }

        public ShopItem GetItemAt(int index)
        {
            return InGameUIManager.Instance.shopItemPacks.GetShopItemAt(supportedItemsPackId, index);
        }

        /// <summary>
        /// On Player enter on shop
        /// </summary>
        public void OnEnterInShop()
        {
            // The door is optional; with none assigned, entering does nothing.
            if (shopDoor != null)
                shopDoor.OpenDoor(1f);
        }

        /// <summary>
        /// On Player Leave Shop.
        /// </summary>
        public void OnLeaveShop()
        {
            // With no door assigned, leaving does nothing.
            if (shopDoor != null)
                shopDoor.CloseDoor();
        }

        /// <summary>
        /// On Player nears to Shop Keeper
        /// </summary>
        public void InteractWithShopKeeper()
        {
            // disable the trigger
            interactionTrigger.GetComponent<MeshRenderer>().enabled = false;
            // update the ui
            RaiseOnShowShopItemList(this);
        }

        public void StopInteractionWithShopKeeper()
        {
            StartCoroutine(WaitAndEnableInterationTrigger());
        }

        public void OnCancelPurhcase()
        {
            // Cancelling only schedules the trigger to reappear. The preview stays until the next
            // selection replaces it.
            StopInteractionWithShopKeeper();
        }

        public void OnPurchaseShopItem()
        {
            // The preview reference is dropped before the trigger reset is scheduled.
            StartPurchaseInteraction();
            StopInteractionWithShopKeeper();
        }

        public void RegisterPlayerWithShop(PlayerControlNetwork player)
        {
            interactingPlayer = player;
        }

        public void OnSelectItem(int index)
        {
            // Only one preview exists at a time, so the previous one is destroyed first.
            if (generatedItemObject != null)
                Destroy(generatedItemObject);

            GameObject item = InGameUIManager.Instance.shopItemPacks.GetShopItemPrefabAt(supportedItemsPackId, index);
            GameObject inst = Instantiate(item, itemContainer.transform);

            // Seats the prefab exactly on the container's origin, whatever transform the asset
            // carries.
            inst.transform.localPosition = Vector3.zero;
            inst.transform.localEulerAngles = Vector3.zero;
            inst.transform.localScale = Vector3.one;
            generatedItemObject = inst;

            // Stored after spawning, for the ItemKeeper built on purchase.
            this.selectedItemId = index;
        }

        /// <summary>
        /// Spawns like OnSelectItem, but the instance isn't tracked, so the caller owns it and the
        /// current preview is untouched.
        /// </summary>
        public GameObject InstantiateNetworkItem(int index)
        {
            GameObject item = InGameUIManager.Instance.shopItemPacks.GetShopItemPrefabAt(supportedItemsPackId, index);
            GameObject inst = Instantiate(item, itemContainer.transform);

            inst.transform.localPosition = Vector3.zero;
            inst.transform.localEulerAngles = Vector3.zero;
            inst.transform.localScale = Vector3.one;

            return inst;
        }


        /// <summary>
        /// called when player want to purchase an item
        /// </summary>
        void StartPurchaseInteraction()
        {
            ItemKeeper itemKeeper = new ItemKeeper() { shopId = shopIndentifier, packId = supportedItemsPackId, packIndex = selectedItemId };
            // Once cleared, the next OnSelectItem leaves the bought object in itemContainer
            // instead of destroying it.
            generatedItemObject = null;
        }

        /// <summary>
        /// Event method for getting shop with id
        /// </summary>
        /// <param name="id"></param>
        private void GameManager_getShopWithId(int id,System.Action<ShopDetails> callBack)
        {
            // Only the shop whose id matches calls back. Duplicate ids call back more than once,
            // and an unknown id gets no callback.
            if(id == shopIndentifier)
            {
                callBack(this);
            }     
        }
  
        IEnumerator WaitAndEnableInterationTrigger()
        {
            // The trigger stays hidden for four seconds after the interaction ends.
            yield return new WaitForSeconds(4f);
            interactionTrigger.GetComponent<MeshRenderer>().enabled = true;
        }
    }
}
