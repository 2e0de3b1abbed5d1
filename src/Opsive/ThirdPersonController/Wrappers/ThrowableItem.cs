using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The ThrowableItem item type allows projectiles to be thrown from the character's hand.
    /// </summary>
    public class ThrowableItem : Opsive.ThirdPersonController.ThrowableItem
    {
    }
}
