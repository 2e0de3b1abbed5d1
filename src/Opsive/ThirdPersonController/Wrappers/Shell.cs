using UnityEngine;
using UnityEngine.Networking;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The shell is the object being ejected after a bullet is fired from a ShootableWeapon.
    /// </summary>
    public class Shell : Opsive.ThirdPersonController.Shell
    {
    }
}
