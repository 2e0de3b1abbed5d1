using UnityEngine;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// A projectile will explode after a specific amount of time or if it has collided with something.
    /// </summary>
    public class Projectile : Opsive.ThirdPersonController.Projectile
    {
    }
}
