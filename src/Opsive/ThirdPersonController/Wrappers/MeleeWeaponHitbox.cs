using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// A MeleeWeaponHitbox allows for better hit detection when attacking with a horizontal swing. It places colliders
    /// along the sword so it won't pass through other colliders.
    /// </summary>
    public class MeleeWeaponHitbox : Opsive.ThirdPersonController.MeleeWeaponHitbox
    {
    }
}
