using UnityEngine;

namespace FenteRel.VehicleCamera
{
    // Camera fixed to the configured point of the car (or to the target when there is none).
    [CreateAssetMenu(menuName = "Vehicle Camera/Create Camera/AttachTo")]
    [System.Serializable]
    public class AttachTo : VehicleCameraMode
    {
        Transform attachTarget;

        public override void SetTargetConfig(CameraTargetSetup targetConfig)
        {
            SinglePointConfig config = (SinglePointConfig)targetConfig.TryGetCameraConfig(configName);
            attachTarget = config != null ? config.point : null;
        }

        public override void UpdateMode(Transform self, Transform target)
        {
            if (attachTarget != null)
                target = attachTarget;
            if (target == null)
                return;
            self.position = target.position;
            self.rotation = target.rotation;
        }
    }
}
