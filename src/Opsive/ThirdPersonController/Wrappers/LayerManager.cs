using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Keeps track of the layer names and layers.
    /// </summary>
    public class LayerManager : Opsive.ThirdPersonController.LayerManager
    {
    }
}
