using UnityEngine;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// A projectile like object which represents the path the bullet travels from the character.
    /// </summary>
    public class Tracer : Opsive.ThirdPersonController.Tracer
    {
    }
}
