using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Allows the user to interact with the object by playing an animation.
    /// </summary>
    public class AnimatedInteractable : Opsive.ThirdPersonController.AnimatedInteractable
    {
    }
}
