using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The ShootableWeaponExtensions class can be connected to a Shootable Weapon item type to add additional functionality.
    /// </summary>
    public class ShootableWeaponExtension : Opsive.ThirdPersonController.ShootableWeaponExtension
    {
    }
}
