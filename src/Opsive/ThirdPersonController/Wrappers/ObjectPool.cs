using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The ObjectPool class holds a series of GameObjects in reserve so they can be used later on. This prevents
    /// the GameObject from having to be instantiated/destroyed at runtime because that call is very expensive.
    /// </summary>
    public class ObjectPool : Opsive.ThirdPersonController.ObjectPool
    {
    }
}
