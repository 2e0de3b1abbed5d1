using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The rigidbody character controller handles moving a first and third person character as well as calculating
    /// the direction of the look source with gravity applied.
    /// </summary>
    public class RigidbodyCharacterController : Opsive.ThirdPersonController.RigidbodyCharacterController
    {
    }
}
