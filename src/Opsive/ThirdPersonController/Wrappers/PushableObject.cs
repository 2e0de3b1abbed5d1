using UnityEngine;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine.Networking;
using Opsive.ThirdPersonController.Wrappers.Abilities;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Allows the user to use the PushItem to push the object. The MoveableObject.ObjectFacingType specifies
    /// which direction the character needs to be facing.
    /// </summary>
    public class PushableObject : Opsive.ThirdPersonController.PushableObject
    {
    }
}
