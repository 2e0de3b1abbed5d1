using Opsive.ThirdPersonController.Input;
using UnityEngine;
using UnityEngine.UI;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// Crosshairs target object movement or the current shooting spread. It's better explained by an example:
    /// If the 'Between Spread Circles' setting is checked then there will be two circles - an outer and inner circle.
    /// The outer circle will represent the maximum spread of the bullet and the inner circle represent the minimum spread
    /// of the bullet. For example, when the character is standing still the inner circle will be closer to the center and
    /// the outer circle will be at max spread. When the character is moving the outer circle will be at max spread and
    /// the inner circle with be close to the outer circle because the character is moving.
    /// </summary>
    public class CrosshairsMonitor : Opsive.ThirdPersonController.UI.CrosshairsMonitor
    {
    }
}
