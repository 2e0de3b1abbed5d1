using UnityEngine;
using Opsive.ThirdPersonController.Input;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Responsible for handling the equipping and use of items.
    /// </summary>
    public class ItemHandler : Opsive.ThirdPersonController.ItemHandler
    {
    }
}
