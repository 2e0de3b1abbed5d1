using UnityEngine;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// The SniperScopeMonitor is used to display the sniper scope items.
    /// </summary>
    public class SniperScopeMonitor : Opsive.ThirdPersonController.UI.SniperScopeMonitor
    {
    }
}
