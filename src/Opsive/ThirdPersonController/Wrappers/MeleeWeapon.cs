using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The MeleeWeapon item type is used in melee attacks like attacking with a sword, axe, fist, etc.
    /// </summary>
    public class MeleeWeapon : Opsive.ThirdPersonController.MeleeWeapon
    {
    }
}
