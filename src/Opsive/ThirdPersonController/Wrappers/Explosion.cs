using UnityEngine;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Applies explosion forces and damage at the hit position.
    /// </summary>
    public class Explosion : Opsive.ThirdPersonController.Explosion
    {
    }
}
