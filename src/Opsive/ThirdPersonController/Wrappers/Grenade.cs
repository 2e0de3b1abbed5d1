using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The object being thrown when an item is activated.
    /// </summary>
    public class Grenade : Opsive.ThirdPersonController.Grenade
    {
    }
}
