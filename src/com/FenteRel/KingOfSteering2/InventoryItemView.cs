/*
 * Inventory slot button that looks up its weapon config by inventoryId each time it is enabled,
 * shows the lock icon only when the config is not unlocked and has IsFirstTimeUsed set, and passes
 * clicks on to the character configuration panel.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public partial class InventoryItemView : MonoBehaviour
    {
        public int inventoryId;
        public GameObject lockIcon;

        private void OnEnable()
        {
            WeaponConfig config = DataManager.Instance.GetWeaponConfigById(inventoryId);
            if(config != null)
            {
                lockIcon.SetActive(config.IsUnlocked == false && config.IsFirstTimeUsed);
            }
        }

        private void OnDisable()
        {
                
        }

        public void OnClickInventory()
        {
            UIManager.Instance.characterConfigPanel.OnWeaponSelected(inventoryId);
        }
    }
}
