// Stand-in for Vehicle Physics Pro's wheel, tire friction modifier, stabilizer and head motion components: the state the game sets on them, read by the vehicle.
using UnityEngine;

namespace VehiclePhysics
{
    public class VPWheelCollider : MonoBehaviour
    {
        public float radius = 0.3f;
        public float mass = 20;
        public float springRate = 40000;
        public float damperRate = 3000;
        public float suspensionDistance = 0.2f;
        public float suspensionAnchor;
        public float groundPenetration;
        public Transform wheelTransform;

        public VPVehicleController vehicle => GetComponentInParent<VPVehicleController>();
    }

    public class VPTireFrictionModifier : VehicleBehaviour
    {
        public enum Wheel { Left, Right, Both }

        public int axle;
        public Wheel wheel = Wheel.Both;
        public TireFriction tireFriction = new TireFriction();
    }

    public class VPStabilizer : VehicleBehaviour
    {
        public enum Mode8 { Off, Freezed }
    }

    public class VPHeadMotion : MonoBehaviour { }
}

namespace VehiclePhysics.UnitySDK { }
