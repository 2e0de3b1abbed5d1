using Opsive.ThirdPersonController.Input;
using UnityEngine;
using UnityEngine.AI;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The navmesh agent bridge wrapper allows the character to walk to targets.
    /// </summary>
    public class NavMeshAgentBridge : Opsive.ThirdPersonController.NavMeshAgentBridge
    {
    }
}
