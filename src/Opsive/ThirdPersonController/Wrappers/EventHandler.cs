using UnityEngine;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The event handler provides a registry where behavior can listen for events.
    /// </summary>
    public class EventHandler : Opsive.ThirdPersonController.EventHandler
    {
    }
}
