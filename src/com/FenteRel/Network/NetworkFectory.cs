/*
 * Maps a NetworkSource to its backend. Only PUN gets a real PUNController and PUNListener attached
 * to the given GameObject; every other source yields a plain NullNetworkController and no
 * listener.
 */
using UnityEngine;

namespace com.FenteRel.Network
{
    public class NetworkFectory
    {
        public static INetwork GetObject(NetworkSource source, GameObject gameObject)
        {
            switch (source)
            {
                case NetworkSource.UNet:
                    return new NullNetworkController();
                case NetworkSource.PUN:
                    // PUNController is added as a component because it is a
                    // MonoBehaviourPunCallbacks. The null controllers are plain objects not tied
                    // to the GameObject.
                    return gameObject.AddComponent<PUNController>();

                case NetworkSource.SFS2X:
                    return new NullNetworkController();
                default:
                    return new NullNetworkController();
            }
        }

        public static void SetListener(NetworkSource source, GameObject gameObject)
        {
            switch (source)
            {
                case NetworkSource.UNet:
                    break;
                case NetworkSource.PUN:
                    gameObject.AddComponent<PUNListener>();
                    break;

                case NetworkSource.SFS2X:
                    break;
            }
        }

    }    
} // namespace : com.FenteRel.Network
