using UnityEngine;
using Opsive.ThirdPersonController.UI.Wrappers;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// The hit indicator reports to the user that the character has taken damage. If the character is taking
    /// fatal damage the hit indicator will fade in again on top of the previous hit indicator.
    /// </summary>
    public class HitIndicatorMonitor : Opsive.ThirdPersonController.UI.HitIndicatorMonitor
    {
    }
}
