using UnityEngine;
using Opsive.ThirdPersonController.Wrappers;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Determines how the character should be ragdolled.
    /// </summary>
    public class CharacterRagdoll : Opsive.ThirdPersonController.CharacterRagdoll
    {
    }
}
