// Stand-in for Vehicle Physics Pro's VPVehicleController: throttle, brake and steer from the data bus move the car's Rigidbody plainly; speed, rpm and gear are written back to the bus.
using System;
using System.Linq;
using UnityEngine;

namespace VehiclePhysics
{
    public class VPVehicleController : VehicleBase
    {
        [Serializable]
        public class Axle
        {
            public VPWheelCollider leftWheel;
            public VPWheelCollider rightWheel;
        }

        const float BrakeDeceleration = 10f, HandbrakeDeceleration = 8f, RollingDeceleration = 0.3f, Wheelbase = 2.5f;

        public Axle[] axles = new Axle[0];
        public Engine.Settings engine = new Engine.Settings();
        public Engine.ClutchSettings clutch = new Engine.ClutchSettings();
        public Gearbox.Settings gearbox = new Gearbox.Settings();
        public Differential.Settings differential = new Differential.Settings();
        public Differential.Settings centerDifferential = new Differential.Settings();
        public TorqueSplitter.Settings torqueSplitter = new TorqueSplitter.Settings();
        public Driveline.Settings driveline = new Driveline.Settings();
        public Steering.Settings steering = new Steering.Settings();
        public Brakes.Settings brakes = new Brakes.Settings();
        public TractionControl.Settings tractionControl = new TractionControl.Settings();
        public AntiLock.Settings antiLock = new AntiLock.Settings();
        public TireFriction tireFriction = new TireFriction();

        bool m_EngineWorking = true;

        protected override void Awake()
        {
            base.Awake();
            if (axles.Length == 0)
            {
                var wheels = GetComponentsInChildren<VPWheelCollider>();
                axles = Enumerable.Range(0, wheels.Length / 2).Select(i => new Axle { leftWheel = wheels[2 * i], rightWheel = wheels[2 * i + 1] }).ToArray();
            }
            wheelState = Enumerable.Range(0, axles.Length * 2).Select(_ => new WheelState()).ToArray();
            tireFriction.SetupFrictionCurves();
        }

        VPWheelCollider Wheel(int index) => index / 2 < axles.Length ? (index % 2 == 0 ? axles[index / 2].leftWheel : axles[index / 2].rightWheel) : null;
        public float GetWheelRadius(int index) => Wheel(index) != null ? Wheel(index).radius : 0.3f;
        public void SetWheelRadius(int index, float radius) { if (Wheel(index) != null) Wheel(index).radius = radius; }

        // Road speed at the rev limiter in a gear: rpm through the gear and final drive ratios, times the wheel circumference.
        float TopSpeed(float ratio) => engine.rpmLimiterMax / (ratio * differential.gearRatio * 60) * GetWheelRadius(0) * 2 * Mathf.PI;

        int SelectGear(int[] input, float speed)
        {
            int gears = gearbox.forwardGearRatios.Length;
            switch (input[InputData.AutoGear])
            {
                case 1: case 3: return 0;
                case 2: return -1;
                case 4:
                    if (!gearbox.autoShift) return Mathf.Clamp(input[InputData.ManualGear], 1, gears);
                    for (int g = 1; g < gears; g++) if (Mathf.Abs(speed) < TopSpeed(gearbox.forwardGearRatios[g - 1]) * 0.9f) return g;
                    return gears;
                default: return Mathf.Clamp(input[InputData.ManualGear], -1, gears);
            }
        }

        float Grip()
        {
            var modifiers = GetComponents<VPTireFrictionModifier>();
            float total = 0;
            for (int i = 0; i < wheelState.Length; i++)
            {
                var m = modifiers.FirstOrDefault(x => x.axle == i / 2 && (x.wheel == VPTireFrictionModifier.Wheel.Both || (int)x.wheel == i % 2));
                total += (m != null ? m.tireFriction : tireFriction).grip;
            }
            return wheelState.Length > 0 ? total / wheelState.Length : tireFriction.grip;
        }

        protected override void DoUpdate() { }

        /// <summary>
        /// The car moves by setting the Rigidbody's velocity and yaw directly each step.
        /// Suspension, wheel colliders and the clutch, center differential, torque splitter,
        /// driveline, traction control and anti-lock settings take no part, whereas Vehicle Physics
        /// Pro simulates them to produce the forces on the car.
        /// </summary>
        protected override void DoFixedUpdate()
        {
            var input = data.Get(Channel.Input);
            float dt = Time.deltaTime;
            float steer = input[InputData.Steer] / 10000f, throttle = Mathf.Clamp01(input[InputData.Throttle] / 10000f);
            float brake = Mathf.Clamp01(input[InputData.Brake] / 10000f), handbrake = Mathf.Clamp01(input[InputData.Handbrake] / 10000f);
            if (input[InputData.Key] > 0) m_EngineWorking = true;
            else if (input[InputData.Key] < 0) m_EngineWorking = false;

            var t = cachedTransform;
            var rb = cachedRigidbody;
            var velocity = rb != null ? rb.velocity : Vector3.zero;
            float speed = Vector3.Dot(velocity, t.forward), lateral = Vector3.Dot(velocity, t.right);
            int gear = SelectGear(input, speed);
            float ratio = gear == 0 ? 0 : gearbox.forwardGearRatios[Mathf.Clamp(Mathf.Abs(gear), 1, gearbox.forwardGearRatios.Length) - 1];
            float top = gear == 0 ? 0 : TopSpeed(ratio);
            bool driving = m_EngineWorking && gear != 0 && data.Get(Channel.Stabilizer, Stabilizer.S8Mode) != (int)VPStabilizer.Mode8.Freezed;
            // Throttle held against the brakes spins the wheels in place (a burnout): they turn at the speed the engine drives them to.
            float spin = driving && throttle > 0 && brake + handbrake > 0 ? throttle * top : 0;

            if (rb != null && !rb.isKinematic)
            {
                // Wheel force is engine torque through the ratios at the wheel radius; acceleration is that force over the mass.
                float mass = rb.mass > 0 ? rb.mass : 1000;
                if (driving && throttle > 0 && speed * Mathf.Sign(gear) < top)
                    speed = Mathf.Sign(gear) * Math.Min(speed * Mathf.Sign(gear) + throttle * engine.peakRpmTorque * ratio * differential.gearRatio / GetWheelRadius(0) / mass * dt, top);
                float slow = (brake * BrakeDeceleration + handbrake * HandbrakeDeceleration + RollingDeceleration) * dt;
                speed = Mathf.Abs(speed) <= slow ? 0 : speed - Mathf.Sign(speed) * slow;
                lateral = Mathf.Lerp(lateral, 0, Mathf.Clamp01(Grip() * 10 * dt));
                // Yaw rate of a car turning on its wheelbase: v / L * tan(steer angle).
                float yaw = speed / Wheelbase * (float)System.Math.Tan(steer * steering.maxSteerAngle * Mathf.Deg2Rad) * Mathf.Rad2Deg * dt;
                t.rotation = Quaternion.Euler(0, yaw, 0) * t.rotation;
                rb.velocity = t.forward * speed + t.right * lateral + Vector3.up * velocity.y;
            }

            // Rpm is a straight blend from idle to the limiter, by the share of the gear's top
            // speed that the car or its spinning wheels reach. It is not taken from an engine
            // turned through the clutch as in Vehicle Physics Pro. With the defaults, half the top
            // speed gives 800 + 0.5 × 5700 = 3650.
            float rpm = !m_EngineWorking ? 0 : gear == 0 ? engine.idleRpm + throttle * (engine.rpmLimiterMax - engine.idleRpm)
                : Mathf.Lerp(engine.idleRpm, engine.rpmLimiterMax, Mathf.Max(Mathf.Abs(speed), spin) / top);
            var vehicleData = data.Get(Channel.Vehicle);
            vehicleData[VehicleData.Speed] = (int)(speed * 1000);
            vehicleData[VehicleData.EngineRpm] = (int)(rpm * 1000);
            vehicleData[VehicleData.EngineLoad] = m_EngineWorking ? (int)(throttle * 1000) : 0;
            vehicleData[VehicleData.GearboxGear] = gear;
            data.Set(Channel.Drivetrain, Drivetrain.gear, gear);
            data.Set(Channel.Drivetrain, Drivetrain.speed, (int)(speed * 1000));
            data.Set(Channel.Drivetrain, Drivetrain.automatic, gearbox.autoShift ? 1 : 0);
            foreach (var w in wheelState)
            {
                w.tireSlip = new Vector2(lateral, handbrake * speed + spin);
                w.combinedTireSlip = Mathf.Clamp01(w.tireSlip.magnitude / 10);
            }
        }
    }
}
