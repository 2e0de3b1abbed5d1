using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The DecalRemover will remove a series of decals when one decal is removed.
    /// </summary>
    public class DecalRemover : Opsive.ThirdPersonController.DecalRemover
    {
    }
}
