using Opsive.ThirdPersonController.Abilities;
using UnityEngine.Networking;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Moves the character along with the platform by snapping the character to the platform and allows for synchronized rotation.
    /// </summary>
    public class MovingPlatform : Opsive.ThirdPersonController.MovingPlatform
    {
    }
}
