/*
 * On Awake, creates a persistent Network Manager object and initializes it with the inspector's
 * source and version, unless a NetworkManager already exists. The default UNet source gets the
 * no-op controller.
 */
using UnityEngine;

namespace com.FenteRel.Network
{    
    public class NetworkInitializer : MonoBehaviour
    {
        public NetworkSource networkSource = NetworkSource.UNet;
        public string version = string.Empty;

        public void Awake()
        {
            if (GameObject.FindObjectOfType<NetworkManager>() == null)
            {
                GameObject go = new GameObject("Network Manager");
                NetworkManager networkManager = go.AddComponent<NetworkManager>();

                networkManager.Init(networkSource, version);
            }
        }
    }
}  // namespace : com.FenteRel.Network;
