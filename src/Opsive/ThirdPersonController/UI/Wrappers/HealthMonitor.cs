using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// Wrapper for the health monitor.
    /// </summary>
    public class HealthMonitor : Opsive.ThirdPersonController.UI.HealthMonitor
    {
    }
}
