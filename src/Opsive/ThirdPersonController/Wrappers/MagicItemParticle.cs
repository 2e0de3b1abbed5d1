using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The MagicItemParticle class controls the different projectiles spawned by MagicItem.
    /// </summary>
    public class MagicItemParticle : Opsive.ThirdPersonController.MagicItemParticle
    {

    }
}
