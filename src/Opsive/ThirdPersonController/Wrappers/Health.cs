using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Opsive.ThirdPersonController.Wrappers;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// Handles the object's health and death.
    /// </summary>
    public class Health : Opsive.ThirdPersonController.Health
    {
    }
}
