using UnityEngine;
using Opsive.ThirdPersonController.Wrappers;
using Opsive.ThirdPersonController.Input;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Allows the user to interactive with a HealthPickup by walking up to it with a low health value.
    /// </summary>
    public class HealthPickup : Opsive.ThirdPersonController.HealthPickup
    {
    }
}
