using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Allows the user to pickup an item by walking up to it.
    /// </summary>
    public class ItemPickup : Opsive.ThirdPersonController.ItemPickup
    {
    }
}
