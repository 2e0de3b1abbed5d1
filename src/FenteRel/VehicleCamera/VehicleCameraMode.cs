using UnityEngine;

namespace FenteRel.VehicleCamera
{
    // One way of placing the car camera; CameraController runs the enabled one every frame.
    public abstract class VehicleCameraMode : ScriptableObject
    {
        public string configName;

        public virtual void Initialize(Transform self) { }
        public virtual void OnEnableMode(Transform self) { }
        public virtual void OnDisableMode(Transform self) { }
        public virtual void SetTargetConfig(CameraTargetSetup targetConfig) { }
        public virtual void ResetMode(Transform self, Transform target) { }
        public abstract void UpdateMode(Transform self, Transform target);
    }
}
