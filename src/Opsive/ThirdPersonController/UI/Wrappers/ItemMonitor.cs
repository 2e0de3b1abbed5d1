using UnityEngine;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// Updates the UI based on the item values.
    /// </summary>
    public class ItemMonitor : Opsive.ThirdPersonController.UI.ItemMonitor
    {
    }
}
