using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Manages objects in the scene.
    /// </summary>
    public class ObjectManager : Opsive.ThirdPersonController.ObjectManager
    {
    }
}
