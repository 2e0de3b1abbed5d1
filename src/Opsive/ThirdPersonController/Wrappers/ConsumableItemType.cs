using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The ConsumableItemType wrapper contains the same functionality as the base ConsumableItemType class.
    /// </summary>
    public class ConsumableItemType : Opsive.ThirdPersonController.ConsumableItemType
    {
    }
}
