using Opsive.ThirdPersonController.Input;
using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Places the item into the character's hand.
    /// </summary>
    public class ItemPlacement : Opsive.ThirdPersonController.ItemPlacement
    {
    }
}
