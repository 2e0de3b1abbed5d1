using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The MagicItem item type is like a machine gun - hold and hold the trigger down to fire projectiles at the look source direction.
    /// </summary>
    public class MagicItem : Opsive.ThirdPersonController.MagicItem
    {

    }
}
