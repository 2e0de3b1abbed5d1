using Opsive.ThirdPersonController.Input;
using UnityEngine;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// The ability indicator shows the current abilities which are active.
    /// </summary>
    public class AbilityIndicatorMonitor : Opsive.ThirdPersonController.UI.AbilityIndicatorMonitor
    {
    }
}
