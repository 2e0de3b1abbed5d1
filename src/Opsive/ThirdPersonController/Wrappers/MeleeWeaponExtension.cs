using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The MeleeWeaponExtension class can be connected to melee weapons based on the item type to add additional functionality.
    /// </summary>
    public class MeleeWeaponExtension : Opsive.ThirdPersonController.MeleeWeaponExtension
    {
    }
}
