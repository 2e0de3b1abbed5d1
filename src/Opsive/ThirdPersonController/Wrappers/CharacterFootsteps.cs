using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The CharacterFootsteps manager controlls playing the correct footstep sound the the foot transforms.
    /// </summary>
    public class CharacterFootsteps : Opsive.ThirdPersonController.CharacterFootsteps
    {
    }
}
