using UnityEngine;
using UnityEngine.Networking;
using Opsive.ThirdPersonController.Wrappers;
using Opsive.ThirdPersonController.Wrappers.Abilities;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Allows the user to use the PullItem to pull the object. The MoveableObject.ObjectFacingType specifies
    /// which direction the character needs to be facing.
    /// </summary>
    public class PullableObject : Opsive.ThirdPersonController.PullableObject
    {
    }
}
