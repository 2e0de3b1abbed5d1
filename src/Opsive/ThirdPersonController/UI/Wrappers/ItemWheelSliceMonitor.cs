using UnityEngine;
using Opsive.ThirdPersonController.UI.Wrappers;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// The ItemWheelSliceMonitor keeps track of the duration value for the AttackType ItemAbility.
    /// </summary>
    public class ItemWheelSliceMonitor : Opsive.ThirdPersonController.UI.ItemWheelSliceMonitor
    {
    }
}
