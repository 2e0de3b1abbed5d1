using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The StaticItem item type provides functionality for items that don't do anything else.
    /// </summary>
    public class StaticItem : Opsive.ThirdPersonController.StaticItem
    {
    }
}
