using UnityEngine;
using UnityEngine.Networking;

namespace Opsive.ThirdPersonController.Wrappers
{
    /// <summary>
    /// The NetworkEventManager will send different events to the network to play different sounds, emit particles, etc.
    /// </summary>
    public class NetworkEventManager : Opsive.ThirdPersonController.NetworkEventManager
    {

    }
}
