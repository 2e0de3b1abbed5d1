using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine;

namespace Opsive.ThirdPersonController.Input.Wrappers
{
    /// <summary>
    /// The Wrapper for the Unity input class. Calls methods on the class being wrapped.
    /// </summary>
    public class UnityInput : Opsive.ThirdPersonController.Input.UnityInput
    {
    }
}
