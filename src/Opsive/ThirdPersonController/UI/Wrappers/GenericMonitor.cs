using Opsive.ThirdPersonController.Abilities;
using Opsive.ThirdPersonController.Input;
using UnityEngine;
using UnityEngine.UI;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// GenericMonitor allows text to show the value of any variable. This is useful to show the value of
    /// internal variables and to help with game debugging.
    /// </summary>
    public class GenericMonitor : Opsive.ThirdPersonController.UI.GenericMonitor
    {
    }
}
