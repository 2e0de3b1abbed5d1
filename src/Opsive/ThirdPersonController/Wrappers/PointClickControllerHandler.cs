using Opsive.ThirdPersonController.Abilities;
using UnityEngine;
using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The point and click control scheme wrapper uses the mouse to determine how the character moves.
    /// </summary>
    public class PointClickControllerHandler : Opsive.ThirdPersonController.PointClickControllerHandler
    {
    }
}
