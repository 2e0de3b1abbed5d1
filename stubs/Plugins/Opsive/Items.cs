// Stand-in for Opsive's third-person controller items: item types, the Inventory that equips items and counts their ammo, the ItemHandler that uses them, and the ShootableWeapon that fires hitscan shots.
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
    public class ItemType : ScriptableObject { }
    public class PrimaryItemType : ItemType { }
    public class SecondaryItemType : ItemType { }
    public class ConsumableItemType : ItemType { }
    public class DualWieldItemType : ItemType { }

    public class Item : MonoBehaviour
    {
        [SerializeField] protected ItemType m_ItemType;
        [SerializeField] protected string m_ItemName = "";

        protected GameObject m_GameObject;
        protected Transform m_Transform;
        protected GameObject m_Character;

        public ItemType ItemType => m_ItemType;
        public string ItemName => m_ItemName;

        public virtual void Awake()
        {
            m_GameObject = gameObject;
            m_Transform = transform;
            m_Character = GetComponentInParent<Inventory>()?.gameObject;
        }

        public virtual bool TryUse() => false;
    }

    public class StaticItem : Item { }

    public class ShootableWeapon : Item
    {
        [SerializeField] protected float m_FireRate = 0.1f;
        [SerializeField] protected float m_HitscanFireRange = 100;
        [SerializeField] protected float m_HitscanDamageAmount = 10;
        [SerializeField] protected float m_HitscanImpactForce = 5;
        [SerializeField] protected string m_HitscanDamageEvent = "OnHitBullet";

        float m_LastFireTime = float.MinValue;

        protected virtual Vector3 FireDirection() => m_Character != null ? m_Character.transform.forward : m_Transform.forward;

        public override bool TryUse()
        {
            var inventory = m_Character != null ? m_Character.GetComponent<Inventory>() : null;
            if (inventory == null || Time.time - m_LastFireTime < m_FireRate) return false;
            if (inventory.GetItemCount(m_ItemType, true) == 0)
            {
                if (inventory.GetItemCount(m_ItemType, false) > 0) { inventory.ReloadItem(m_ItemType); EventHandler.ExecuteEvent(m_Character, "OnItemReload"); }
                return false;
            }
            m_LastFireTime = Time.time;
            inventory.SetItemCount(m_ItemType, inventory.GetItemCount(m_ItemType, true) - 1, inventory.GetItemCount(m_ItemType, false));
            var direction = FireDirection();
            if (Physics.Raycast(m_Transform.position, direction, out RaycastHit hit, m_HitscanFireRange))
            {
                var target = hit.transform.gameObject;
                var health = target.GetComponentInParent<Health>();
                if (health != null) health.Damage(m_HitscanDamageAmount, hit.point, direction * m_HitscanImpactForce, 0, m_Character);
                if (!string.IsNullOrEmpty(m_HitscanDamageEvent))
                    EventHandler.ExecuteEvent(target, m_HitscanDamageEvent, m_HitscanDamageAmount, hit.point, direction * m_HitscanImpactForce, m_Character);
            }
            return true;
        }
    }

    public class Inventory : MonoBehaviour
    {
        readonly Dictionary<ItemType, int[]> m_Counts = new Dictionary<ItemType, int[]>();
        Item m_CurrentPrimaryItem;

        Item SharedProperty_CurrentPrimaryItem => m_CurrentPrimaryItem;
        int SharedProperty_PrimaryLoadedCount => m_CurrentPrimaryItem != null ? GetItemCount(m_CurrentPrimaryItem.ItemType, true) : 0;
        int SharedProperty_PrimaryUnloadedCount => m_CurrentPrimaryItem != null ? GetItemCount(m_CurrentPrimaryItem.ItemType, false) : 0;

        IEnumerable<Item> Items => GetComponentsInChildren<Item>(true).Where(i => i.ItemType != null);

        public Item GetItem(ItemType itemType) => Items.FirstOrDefault(i => i.ItemType == itemType);

        public void GetAvailableItems(ref List<ItemType> itemTypes)
        {
            itemTypes.Clear();
            itemTypes.AddRange(Items.Select(i => i.ItemType).Distinct());
        }

        public int GetItemCount(ItemType itemType, bool loaded) => m_Counts.TryGetValue(itemType, out var c) ? c[loaded ? 0 : 1] : 0;

        public void SetItemCount(ItemType itemType, int loadedCount, int unloadedCount)
        {
            m_Counts[itemType] = new[] { Mathf.Max(loadedCount, 0), Mathf.Max(unloadedCount, 0) };
            EventHandler.ExecuteEvent(gameObject, "OnInventoryItemCountChange");
        }

        internal void ReloadItem(ItemType itemType)
        {
            var c = m_Counts[itemType];
            c[0] += c[1];
            c[1] = 0;
        }

        public void EquipItem(PrimaryItemType itemType)
        {
            if (GetComponents<Ability>().Any(a => a.IsActive && !a.CanHaveItemEquipped())) return;
            var item = GetItem(itemType);
            if (item == null || item == m_CurrentPrimaryItem) return;
            if (m_CurrentPrimaryItem != null) m_CurrentPrimaryItem.gameObject.SetActive(false);
            m_CurrentPrimaryItem = item;
            item.gameObject.SetActive(true);
            EventHandler.ExecuteEvent<Item>(gameObject, "OnInventoryPrimaryItemChange", item);
        }

        public void UnequipCurrentItem()
        {
            if (m_CurrentPrimaryItem == null) return;
            m_CurrentPrimaryItem.gameObject.SetActive(false);
            m_CurrentPrimaryItem = null;
            EventHandler.ExecuteEvent<Item>(gameObject, "OnInventoryPrimaryItemChange", null);
        }
    }

    public class InventoryHandler : MonoBehaviour { }

    public class ItemHandler : MonoBehaviour
    {
        Inventory m_Inventory;
        PlayerInput m_PlayerInput;
        ControllerHandler m_ControllerHandler;
        SharedProperty<Item> m_CurrentPrimaryItem;
        bool m_Using;

        protected virtual void Awake()
        {
            m_Inventory = GetComponent<Inventory>();
            m_PlayerInput = GetComponent<PlayerInput>();
            m_ControllerHandler = GetComponent<ControllerHandler>();
            SharedManager.InitializeSharedFields(gameObject, this);
        }

        void Update()
        {
            if (m_PlayerInput == null || m_ControllerHandler == null || !m_ControllerHandler.enabled) return;
            if (m_PlayerInput.GetButton(Constants.UseInputName)) TryUseItem(typeof(PrimaryItemType));
            else if (m_Using) TryStopUse(false);
        }

        public bool TryUseItem(Type itemType)
        {
            var item = m_CurrentPrimaryItem?.Get();
            if (item == null || !itemType.IsInstanceOfType(item.ItemType)) return false;
            if (GetComponents<Ability>().Any(a => a.IsActive && !a.CanInteractItem())) return false;
            if (!item.TryUse()) return false;
            m_Using = true;
            EventHandler.ExecuteEvent(gameObject, "OnItemUse");
            return true;
        }

        public void TryStopUse(bool fromServer)
        {
            if (!m_Using) return;
            m_Using = false;
            EventHandler.ExecuteEvent(gameObject, "OnItemStopUse");
        }
    }
}
