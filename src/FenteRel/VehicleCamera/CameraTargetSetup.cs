/*
 * Lets each car carry named camera points. Camera modes look them up by their configName and cast
 * the result to the type they expect, as AttachTo does with SinglePointConfig.
 */
using UnityEngine;

namespace FenteRel.VehicleCamera
{
    // On a car: the camera points its camera modes use, by config name.
    public class CameraTargetSetup : MonoBehaviour
    {
        [System.Serializable]
        public class CameraConfig
        {
            public string name;
            public MonoBehaviour config;
        }

        public CameraConfig[] cameraConfigs;

        /// <summary>
        /// Linear scan in which the first entry with a matching name wins; an unknown name returns
        /// null.
        /// </summary>
        public MonoBehaviour TryGetCameraConfig(string configName)
        {
            for (int i = 0; i < cameraConfigs.Length; i++)
            {
                if (cameraConfigs[i].name == configName)
                {
                    return cameraConfigs[i].config;
                }
            }
            return null;
        }
    }
}
