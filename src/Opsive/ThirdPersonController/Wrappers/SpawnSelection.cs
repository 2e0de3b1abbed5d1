using Opsive.ThirdPersonController.Input;
using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Keeps track of the preview character while the character is placed in different locations.
    /// </summary>
    public class SpawnSelection : Opsive.ThirdPersonController.SpawnSelection
    {
    }
}
