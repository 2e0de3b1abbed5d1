using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The WeaponExtension class can be connected to a Weapon item type to add additional functionality.
    /// </summary>
    public class WeaponExtension : Opsive.ThirdPersonController.WeaponExtension
    {

    }
}
