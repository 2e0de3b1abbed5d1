using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The DecalManager handles adding decals to colliding surfaces.
    /// </summary>
    public class DecalManager : Opsive.ThirdPersonController.DecalManager
    {
    }
}
