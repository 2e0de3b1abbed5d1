using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The CharacterFootTrigger manager is used to send a message to the CharacterFootsteps manager.
    /// </summary>
    public class CharacterFootTrigger : Opsive.ThirdPersonController.CharacterFootTrigger
    {
    }
}
