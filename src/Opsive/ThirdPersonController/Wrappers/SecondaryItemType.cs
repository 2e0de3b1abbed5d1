using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The SecondaryItemType wrapper contains the same functionality as the base SecondaryItemType class.
    /// </summary>
    public class SecondaryItemType : Opsive.ThirdPersonController.SecondaryItemType
    {
    }
}
