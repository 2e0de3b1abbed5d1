using UnityEngine;
using UnityEngine.Networking;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Respawns the object if the character has died.
    /// </summary>
    public class Respawner : Opsive.ThirdPersonController.Respawner
    {
    }
}
