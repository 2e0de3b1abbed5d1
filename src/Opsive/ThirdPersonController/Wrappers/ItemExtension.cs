using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The ItemExtension class can be connected to an Item type to add additional behavior. It doesn't need to be connected to
    /// any item and can be used by multiple items.
    /// </summary>
    public class ItemExtension : Opsive.ThirdPersonController.ItemExtension
    {

    }
}
