using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Allows the character to swim in the water.
    /// </summary>
    public class Water : Opsive.ThirdPersonController.Water
    {
    }
}
