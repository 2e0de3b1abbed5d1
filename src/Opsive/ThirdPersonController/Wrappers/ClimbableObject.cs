using UnityEngine;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine.Networking;
using UnityEngine.Events;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Allows the user to interactive with an object by climbing the object.
    /// </summary>
    public class ClimbableObject : Opsive.ThirdPersonController.ClimbableObject
    {
    }
}
