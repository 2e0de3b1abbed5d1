/*
 * Runs one restaurant counter. When a player reaches it, the trigger renderer is hidden and a
 * static event asks the UI to list this pack's items, while the player is frozen and slid onto the
 * trigger spot. Each item choice spawns one preview under itemContainer. A purchase hands that
 * preview, plus an ItemKeeper, to the player's IK handler. Both purchase and cancel restore
 * movement and show the trigger again after four seconds. RegisterPlayerWithShop must run before
 * purchase or cancel, since both use interactingPlayer. Enabled instances also answer GameManager
 * id lookups, and entering or leaving swaps the restaurant camera with the scene cameras.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.CityBuilder
{
    public partial class RestaurantDetails : MonoBehaviour
    {
        /// <summary>
        /// Every item lookup in InGameUIManager's restaurant packs uses this id, so it decides
        /// which menu this counter sells.
        /// </summary>
        public string supportedItemsPackId;
        public ShopDoor shopDoor;
        /// <summary>
        /// Compared against lookup ids in GameManager_getRestaurantWithId and stored as shopId on
        /// purchased items.
        /// </summary>
        public int restaurantIdentifier;
        public SimpleCameraLook restaurantCamera;
        /// <summary>
        /// The interactionTrigger MeshRenderer is hidden during an interaction, and its transform
        /// is the spot the player is moved to. itemContainer is the parent of every spawned item.
        /// </summary>
        [SerializeField] private GameObject interactionTrigger, itemContainer;
        
        /// <summary>
        /// Set by RegisterPlayerWithShop and null before that, so purchase and cancel depend on
        /// that call.
        /// </summary>
        private NetworkCharacter interactingPlayer;

        // Pack index of the item last chosen in OnSelectItem.
        private int selectedPackIndex;
        /// <summary>
        /// The current preview. It is destroyed when another item is selected, and it is cleared
        /// without being destroyed once it is handed to the player.
        /// </summary>
        private GameObject generatedItemObject;


        #region Event Implementation
        // delegate type for show restaurant item list event
        public delegate void OnShowRestaurantItemList(RestaurantDetails containingShop);
        // show restaurant item list event instance
        public static event OnShowRestaurantItemList onShowRestaurantItemList;
        
        /// <summary>
        /// show restaurant item list event invoker function
        /// </summary>
        /// <param name="containingShop"> Which restaurant? </param>
        private void RaiseOnShowRestaurantItemList(RestaurantDetails containingShop)
        {
            // The event is static, so every subscriber hears every restaurant's request and
            // receives the sender as the argument.
            if (onShowRestaurantItemList != null)
                onShowRestaurantItemList(containingShop);
        }


        private void OnEnable()
        {
            // Because the handler is subscribed only while enabled, disabled restaurants don't
            // answer id lookups. OnDisable removes the same handler so a destroyed object isn't
            // called.
            GameManager.getRestaurantWithId += GameManager_getRestaurantWithId;
        }

        private void OnDisable()
        {
            GameManager.getRestaurantWithId -= GameManager_getRestaurantWithId;
        }
  
        #endregion


        /// <summary>
        /// Mandatory method for requesting Restaurant Item List
        /// </summary>
        /// <returns></returns>
        public List<RestaurantItem> GetRestauranttems()
        {
            return InGameUIManager.Instance.restaurantItemPacks.GetRestaurantItemsByPackId(supportedItemsPackId);
        }

        /// <summary>
        /// Gets restaurant item at the specified index
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public RestaurantItem GetItemAt(int index) 
        {
            return InGameUIManager.Instance.restaurantItemPacks.GetRestaurantItemAt(supportedItemsPackId, index);
        }

        /// <summary>
        /// On Player enter on restaurant
        /// </summary>
        public  void OnEnterInShop()
        {
            // setup restaurant camera
            CameraSwitcher.Instance.ToggleAllCameras(false);
            // The camera follows the local networked character from MultiplayerGameManager,
            // whichever character actually entered the trigger.
            this.restaurantCamera.Initialize(CameraSwitcher.Instance.transform, MultiplayerGameManager.Instance.networkCharacter.transform);
            this.restaurantCamera.gameObject.SetActive(true);
        }

        /// <summary>
        /// On Player Leave Restaurant.
        /// </summary>
        public void OnLeaveShop()
        {
            // Reverses OnEnterInShop: the scene cameras come back on and the restaurant camera
            // goes off.
            CameraSwitcher.Instance.ToggleAllCameras(true);
            this.restaurantCamera.gameObject.SetActive(false);
        }

        /// <summary>
        /// On Player nears to Shop Keeper
        /// </summary>
        public void InteractWithShopKeeper()
        {
            // disable the trigger
            interactionTrigger.GetComponent<MeshRenderer>().enabled = false;
            // update the ui
            RaiseOnShowRestaurantItemList(this);
        }

        public void StopInteractionWithShopKeeper()
        {
            // The trigger's renderer comes back only after the four-second wait in the coroutine
            // below.
            StartCoroutine(WaitAndEnableInterationTrigger());
        }

        public void OnCancelPurhcase()
        {
            // Hands control back right away, while the trigger reappears later.
            interactingPlayer.EnableGroundMovement(true);
            StopInteractionWithShopKeeper();
        }

        public void OnPurchaseShopItem()
        {
            // Hands over the current preview along with selectedPackIndex. If nothing has been
            // selected since the last purchase, the preview passed here is null.
            StartPurchaseInteraction();
            interactingPlayer.EnableGroundMovement(true);
            StopInteractionWithShopKeeper();
        }

        public void RegisterPlayerWithShop(NetworkCharacter player)
        {
            interactingPlayer = player;
            // Ground movement stays off until OnPurchaseShopItem or OnCancelPurhcase turns it back
            // on.
            interactingPlayer.EnableGroundMovement(false);
            StartCoroutine(MovePlayerToInteractionPos());
        }

        public void OnSelectItem(int index)
        {
            // Kept so that a later purchase records which pack entry was bought.
            selectedPackIndex = index;
            // Only one preview exists at a time, so the previous one is removed before the new one
            // spawns.
            if (generatedItemObject != null)
                Destroy(generatedItemObject);

            GameObject item = InGameUIManager.Instance.restaurantItemPacks.GetRestaurantItemPrefabAt(supportedItemsPackId, index);
            GameObject inst = Instantiate(item, itemContainer.transform);

            // Resetting local position, rotation and scale seats the prefab exactly on the
            // container's origin, whatever the prefab asset carries.
            inst.transform.localPosition = Vector3.zero;
            inst.transform.localEulerAngles = Vector3.zero;
            inst.transform.localScale = Vector3.one;
            generatedItemObject = inst;
        }

        /// <summary>
        /// Spawns the same way as OnSelectItem, but the instance isn't tracked in
        /// generatedItemObject. The caller owns it, and the current preview is left alone.
        /// </summary>
        public GameObject InstantiateNetworkItem(int index)
        {
            GameObject item = InGameUIManager.Instance.restaurantItemPacks.GetRestaurantItemPrefabAt(supportedItemsPackId, index);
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
            // on visual
            interactingPlayer.ikHandler.PickupItem(new ItemKeeper() { shopId = restaurantIdentifier, packId = supportedItemsPackId, packIndex = selectedPackIndex },generatedItemObject);

            // Cleared so the next OnSelectItem won't destroy the object the player now holds.
            generatedItemObject = null;
        }

        /// <summary>
        /// Event method for getting restaurant with id
        /// </summary>
        /// <param name="id"></param>
        private void GameManager_getRestaurantWithId(int id, System.Action<RestaurantDetails> callBack)
        {
            // Every enabled restaurant receives the lookup, and only one with a matching id calls
            // back. Duplicate ids call back more than once, and an unknown id gets no callback.
            if(id == restaurantIdentifier)
                callBack(this);
        }

        IEnumerator WaitAndEnableInterationTrigger()
        {
            yield return new WaitForSeconds(4f);
            interactionTrigger.GetComponent<MeshRenderer>().enabled = true;
        }

        IEnumerator MovePlayerToInteractionPos()
        {
            // With speed 4 and t running from 0 to 1, the move takes about 0.25 s. For example, at
            // 60 fps t grows about 0.067 per frame and reaches 1 after 15 frames.
            float speed = 4;
            float t = 0;
            Vector3 pos = interactingPlayer.transform.position;
            Vector3 eulerRot = interactingPlayer.transform.eulerAngles;

            Vector3 targetOffset = interactionTrigger.transform.position;
            // Keeps the player's own height, so only the horizontal position moves onto the
            // trigger.
            targetOffset.y = pos.y;

            Vector3 targetEulers = eulerRot;
            // Only the yaw comes from the trigger; pitch and roll stay as they were.
            targetEulers.y = interactionTrigger.transform.eulerAngles.y;
            while (t < 1f)
            {
                // t can pass 1 on the last frame, but both Lerp calls clamp t, so the final pose
                // is exactly the target.
                t += speed * Time.deltaTime;
                interactingPlayer.transform.position = Vector3.Lerp(pos,targetOffset,t);
                interactingPlayer.transform.rotation = Quaternion.Lerp(Quaternion.Euler(eulerRot), Quaternion.Euler(targetEulers),t);

                // Waits one frame between steps.
                yield return 0;
            }
        }    
    }
}
