/*
 * Component that subscribes to item events on its own GameObject: primary item changes, item use
 * and item stop. Shared fields are initialized from the same GameObject in Start, only while
 * m_ItemName is still unset. None of the handlers change any state; OnItemUse only reads the
 * current primary item as a ShootableWeapon, which gives null when the item is of another type.
 */
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Items.Actions;
using Opsive.ThirdPersonController.Items;
using Opsive.ThirdPersonController;
using UnityEngine;
using Opsive.ThirdPersonController.Abilities.Items;
using FenteRel.CharacterController;

namespace NewNamespaceHere
{
    public class EventTest : MonoBehaviour
    {
        private SharedMethod<bool, string> m_ItemName;
        private SharedProperty<Opsive.ThirdPersonController.Item> m_CurrentPrimaryItem;
        private SharedProperty<Opsive.ThirdPersonController.Item> m_CurrentSecondaryItem;
        private SharedProperty<Opsive.ThirdPersonController.Item> m_CurrentDualWieldItem;


        private void Start()
        {
            if (m_ItemName == null)
            {
                SharedManager.InitializeSharedFields(this.gameObject, this);
            }


            EventHandler.RegisterEvent<Opsive.ThirdPersonController.Item>(this.gameObject, "OnInventoryPrimaryItemChange", this.OnPrimaryItemChange);
            EventHandler.RegisterEvent(this.gameObject, "OnItemUse", OnItemUse);
            EventHandler.RegisterEvent(this.gameObject, "OnItemStopUse", OnItemStopUse);
        }

        private void OnItemStopUse()
        {
        }

        private void OnItemUse()
        {
            var PrimaryWeapon = this.m_CurrentPrimaryItem.Get() as ShootableWeapon;
            
        }

        private void Update()
        {
        }

        private void OnPrimaryItemChange(Opsive.ThirdPersonController.Item item)
        {
        }
    }
}
