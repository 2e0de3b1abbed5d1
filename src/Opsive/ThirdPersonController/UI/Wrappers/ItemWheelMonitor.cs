using UnityEngine;
using Opsive.ThirdPersonController.UI.Wrappers;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// The item wheel monitor shows different information based on the item type currently equipped. It updates the
    /// item within the slice.
    /// </summary>
    public class ItemWheelMonitor : Opsive.ThirdPersonController.UI.ItemWheelMonitor
    {
    }
}
