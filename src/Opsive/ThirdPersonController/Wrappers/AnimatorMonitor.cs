using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Wrapper for the animator monitor.
    /// </summary>
    public class AnimatorMonitor : Opsive.ThirdPersonController.AnimatorMonitor
    {
    }
}
