using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The object being emitted when a ShootableWeapon is activated.
    /// </summary>
    public class MuzzleFlash : Opsive.ThirdPersonController.MuzzleFlash
    {
    }
}
