using UnityEngine;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The CharacterIK monitor is responsible for updating the Opsive procedural IK solver.
    /// </summary>
    public class CharacterIK : Opsive.ThirdPersonController.CharacterIK
    {
    }
}
