/*
 * Replicates the equipped weapon and its use state for a Photon-networked character. On the owning
 * client, item events become RPCs to other clients. A primary item change sends the item's name, a
 * use sends TryUseItem once per press, and a stop-use sends the loaded and unloaded ammo counts.
 * Remote copies apply these RPCs by equipping by name, starting or stopping use through
 * ItemHandler and overwriting ammo counts. A client can ask the owner for the current item with
 * GetInitialItemState. When stop-use finds no ammo left, AmmoOver is raised once after a delay,
 * and RefillAmmo clears it again.
 */
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using Opsive.ThirdPersonController;
using Photon.Pun;
using UnityEngine;

namespace FenteRel.ThirdPersonController.Integration.Photon
{
    public partial class NetworkItemHandler : MonoBehaviour
    {


        public PrimaryItemType[] primaryItems;

        private PhotonView m_view;
        private GameObject m_gameObject;

        ItemHandler m_itemHandler;

        private Inventory m_cachedInventory;

        /// <summary>
        /// Fetches the Inventory on first access and caches it, so the public ammo and equip
        /// methods work without depending on Start having run.
        /// </summary>
        private Inventory m_inventory
        {
            get
            {
                if (m_cachedInventory == null)
                {
                    m_cachedInventory = GetComponent<Inventory>();
                }

                return m_cachedInventory;
            }
        }

        /// <summary>
        /// Guard on the owning client: set by the first use event and cleared on stop, so holding
        /// fire sends a single TryUseItem RPC.
        /// </summary>
        private bool m_inUse;
        private Item m_currentItem;
        private ItemType m_currentItemType;

        /// <summary>
        /// Latch that lets ExecuteAmmoOverEvent raise AmmoOver only once; ResetAmmoOver clears it.
        /// </summary>
        private bool m_isAmmoOver;

        InventoryHandler m_inventoryHandler;
        Item item;


        // Shared fields
        private SharedProperty<Item> m_CurrentPrimaryItem;            // The item at the primary slot.
        /// <summary>
        /// Like the primary item field above, filled in by SharedManager.InitializeSharedFields in
        /// Start; the two primary counts are read on stop-use to sync ammo and detect an empty
        /// weapon.
        /// </summary>
        private SharedProperty<Item> m_CurrentSecondaryItem;
        private SharedProperty<Item> m_CurrentDualWieldItem;
        private SharedProperty<int> m_PrimaryLoadedCount;
        private SharedProperty<int> m_DualWieldLoadedCount;
        private SharedProperty<int> m_PrimaryUnloadedCount;
        private SharedProperty<int> m_DualWieldUnloadedCount;
        private SharedProperty<int> m_SecondaryItemCount;




        private void Start()
        {

            m_gameObject = this.gameObject;

            m_view = GetComponent<PhotonView>();

            m_itemHandler = GetComponent<ItemHandler>();

            m_inventoryHandler = GetComponent<InventoryHandler>();

            if (!m_view.IsMine && m_CurrentPrimaryItem == null)
            {
                SharedManager.InitializeSharedFields(this.gameObject, this);
            }

            SharedManager.InitializeSharedFields(this.gameObject, this);


        }


        void OnEnable()
        {

            RegisterEvents();

        }

        void OnDisable()
        {

            UnregisterEvents();

        }


        public void SetDefaultAmmo(ItemType type, int loadedCount, int unloadedCount)
        {

            // Same as RefillAmmo but leaves the AmmoOver latch untouched.
            m_inventory.SetItemCount(type, loadedCount, unloadedCount);

        }

        public void RefillAmmo(ItemType type, int loadedCount, int unloadedCount)
        {
            m_inventory.SetItemCount(type, loadedCount, unloadedCount);

            // The latch is cleared 0.5 seconds later, not at once.
            Scheduler.Schedule(0.5f, ResetAmmoOver);

        }




        public void SetDefaultHitDamage(ItemType type, float hitDamage)
        {

            // Direct cast: when the inventory has no item for the type the result is null and is
            // skipped, but an item of another class makes the cast throw.
            PUNShootableWeapon shootableWeapon = ((PUNShootableWeapon)m_inventory.GetItem(type));

            if (shootableWeapon != null)
            {
                shootableWeapon.SetHitScaneDamageAmount(hitDamage);
            }

        }





        public void LoadInventory(PrimaryItemType primaryItemType)
        {

            m_inventory.EquipItem(primaryItemType);
        }

        public void UnLoadInventory()
        {

            m_inventory.UnequipCurrentItem();
        }


        public void GetInitialItemState()
        {

            // Sent only to the view's owner, carrying the local actor number so the owner can
            // reply to this client alone.
            m_view.RPC("RequestGetInitialStateItem", m_view.Owner, PhotonNetwork.LocalPlayer.ActorNumber);

        }

        private void RegisterEvents()
        {
            EventHandler.RegisterEvent<Item>(this.gameObject, "OnInventoryPrimaryItemChange", OnPrimaryItemChange);
            EventHandler.RegisterEvent(this.gameObject, "OnItemUse", OnItemUse);
            EventHandler.RegisterEvent(this.gameObject, "OnItemStopUse", OnItemStopUse);
            EventHandler.RegisterEvent(this.gameObject, "OnRespawn", OnRespawn);

        }

        private void UnregisterEvents()
        {

            EventHandler.UnregisterEvent<Item>(this.gameObject, "OnInventoryPrimaryItemChange", OnPrimaryItemChange);
            EventHandler.UnregisterEvent(this.gameObject, "OnItemUse", OnItemUse);
            EventHandler.UnregisterEvent(this.gameObject, "OnItemStopUse", OnItemStopUse);
            EventHandler.UnregisterEvent(this.gameObject, "OnRespawn", OnRespawn);


        }


        private void ResetAmmoOver()
        {
            m_isAmmoOver = false;

        }


        private void OnRespawn()
        {
            // Only remote copies raise OnItemReadyForUse on respawn.
            if (!m_view.IsMine)
            {
                EventHandler.ExecuteEvent(this.gameObject, "OnItemReadyForUse");
            }
        }

        private void OnPrimaryItemChange(Item item)
        {
            // Stored on every copy so the RPC handlers and the ammo check know the current item;
            // only the owner broadcasts the change.
            m_currentItem = item;

            if (m_view.IsMine)
            {
                // A null item is sent as the empty string, which ChangePrimaryItem treats as
                // unequip.
                string itemName = string.Empty;

                if (item != null)
                {
                    itemName = item.ItemName;
                }

                m_view.RPC("ChangePrimaryItem", RpcTarget.Others, itemName);
            }


        }

        private void OnItemUse()
        {

            // m_view is assigned in Start; before that, the null check means nothing is sent.
            if (m_view != null && m_view.IsMine && !m_inUse)
            {
                m_inUse = true;
                m_view.RPC("TryUseItem", RpcTarget.Others, 1);
            }

        }

        private void OnItemStopUse()
        {

            if (m_view != null && m_view.IsMine)
            {
                m_inUse = false;
                // Sends both counts so remote inventories match the owner after each burst, for
                // example 12 loaded and 48 unloaded.
                m_view.RPC("TryStopItem", RpcTarget.Others,
                                          m_PrimaryLoadedCount.Get(), m_PrimaryUnloadedCount.Get());
            }




            // Runs on every copy. Empty means loaded plus unloaded equals 0, so 0 and 30 is not
            // empty. Each stop while empty schedules another call 1 second later, but the latch
            // lets only the first one raise AmmoOver.
            if (m_PrimaryLoadedCount != null && m_PrimaryUnloadedCount != null &&
                m_PrimaryLoadedCount.Get() + m_PrimaryUnloadedCount.Get() == 0)
            {
                if (m_currentItem != null)
                {
                    Scheduler.Schedule(1.0f, ExecuteAmmoOverEvent);

                }

            }


        }

        private void ExecuteAmmoOverEvent()
        {

            if (!m_isAmmoOver)
            {
                m_isAmmoOver = true;
                EventHandler.ExecuteEvent(this.m_gameObject, "AmmoOver");

            }

        }


        private ItemType GetItemByName(string itemName)
        {

            // Linear search comparing ItemName; the first match in list order wins, and null comes
            // back when no available item has that name.
            List<ItemType> results = new List<ItemType>();
            m_inventory.GetAvailableItems(ref results);

            for (int i = 0; i < results.Count; i++)
            {
                Item item = m_inventory.GetItem(results[i]);

                if (item.ItemName.Equals(itemName))
                {
                    return results[i];
                }
            }


            return null;
        }

        [PunRPC]
        public void RequestGetInitialStateItem(int sender)
        {

            // Resolves the actor number to a Photon player so the reply goes only to the client
            // that asked.
            var senderPlayer = MultiplayerGameManager.Instance.GetPlayerById(sender);

            if (m_currentItem != null)
            {
                m_view.RPC("ChangePrimaryItem",
                      senderPlayer,
                      m_currentItem.ItemName);
            }
            else
            {
                m_view.RPC("ChangePrimaryItem",
                            senderPlayer,
                            string.Empty);

            }


        }


        [PunRPC]
        public void TryUseItem(int use)
        {
            if (m_currentItem != null)
            {
                // Passes the runtime Type of the current item's ItemType to ItemHandler.
                var itemType = (m_currentItem.ItemType).GetType();
                m_itemHandler.TryUseItem(itemType);
            }

        }


        [PunRPC]
        public void TryStopItem(int loadedCount, int unloadedCount)
        {
            if (m_currentItem != null)
            {
                // Use is stopped before the counts are overwritten with the owner's values.
                m_itemHandler.TryStopUse(true);

                m_inventory.SetItemCount(m_currentItem.ItemType, loadedCount, unloadedCount);

            }

        }

        [PunRPC]
        public void ChangePrimaryItem(string item)
        {

            // The empty string means the owner has no item; unequip happens only if something is
            // equipped here. An unknown name is ignored, and a found type that is not a
            // PrimaryItemType makes the cast throw.
            if (item.Equals(string.Empty))
            {
                if (m_currentItem != null)
                {
                    m_inventory.UnequipCurrentItem();
                }
            }
            else
            {
                var itemType = GetItemByName(item);

                if (itemType != null)
                {
                    PrimaryItemType primaryItemType = (PrimaryItemType)itemType;

                    m_inventory.EquipItem(primaryItemType);
                }
            }







        }

    }
}
