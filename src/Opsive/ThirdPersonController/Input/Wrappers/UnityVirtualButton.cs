using Opsive.ThirdPersonController.Input;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine;

namespace Opsive.ThirdPersonController.Input.Wrappers
{
    /// <summary>
    /// Represents a virtual button which has been mapped into the UnityVirtualButtonManager.
    /// </summary>
    public class UnityVirtualButton : Opsive.ThirdPersonController.Input.UnityVirtualButton
    {
    }
}
