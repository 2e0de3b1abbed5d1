using UnityEngine;
using UnityEngine.Networking;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Keeps a set of particles and destroys them when they are no longer needed or after a specific amount of time elapses.
    /// </summary>
    public class ParticleRemover : Opsive.ThirdPersonController.ParticleRemover
    {
    }
}
