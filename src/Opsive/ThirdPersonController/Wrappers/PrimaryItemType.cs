using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The PrimaryItemType wrapper contains the same functionality as the base PrimaryItemType class.
    /// </summary>
    public class PrimaryItemType : Opsive.ThirdPersonController.PrimaryItemType
    {
    }
}
