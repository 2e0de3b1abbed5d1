using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The Inventory item type wrapper contains the same functionality as the base Inventory class.
    /// </summary>
    public class Inventory : Opsive.ThirdPersonController.Inventory
    {

    }
}
