using UnityEngine;
using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine.Networking;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The MoveableObject holds core functionality for its child classes - the PushableObject, PullableObject,
    /// and the RideableObject. It applies a force in the direction of the user's character input to the
    /// object's rigidbody.
    /// </summary>
    public class MoveableObject : Opsive.ThirdPersonController.MoveableObject
    {
    }
}
