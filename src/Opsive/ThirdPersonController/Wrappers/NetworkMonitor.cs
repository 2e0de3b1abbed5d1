using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The NetworkMonitor allows the player to play networked.
    /// </summary>
    public class NetworkMonitor : Opsive.ThirdPersonController.NetworkMonitor
    {
    }
}
