using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The inventory handler keeps track of the different inventory GameObjects.
    /// </summary>
    public class InventoryHandler : Opsive.ThirdPersonController.InventoryHandler
    {
    }
}
