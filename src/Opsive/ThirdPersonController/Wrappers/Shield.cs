using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The Shield item type can block enemy attacks and aid in defending the character.
    /// </summary>
    public class Shield : Opsive.ThirdPersonController.Shield
    {
    }
}
