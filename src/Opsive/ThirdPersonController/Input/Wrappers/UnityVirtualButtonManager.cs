using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine;

namespace Opsive.ThirdPersonController.Input.Wrappers
{
    /// <summary>
    /// Allow virtual buttons to be mapped and act on the button presses.
    /// </summary>
    public class UnityVirtualButtonManager : Opsive.ThirdPersonController.Input.UnityVirtualButtonManager
    {
    }
}
