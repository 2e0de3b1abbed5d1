using Opsive.ThirdPersonController;
using Opsive.ThirdPersonController.Input;
using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Respawns the character back onto the terrain after the character has died.
    /// </summary>
    public class CharacterRespawner : Opsive.ThirdPersonController.CharacterRespawner
    {
    }
}
