using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The ShootableWweapon item type is used for projectile based weapons such as pistols, machine guns,
    /// crossbows, etc.
    /// </summary>
    public class ShootableWeapon : Opsive.ThirdPersonController.ShootableWeapon
    {
    }
}
