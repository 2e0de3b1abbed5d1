/*
 * Sets up a vehicle for burnouts, then on each physics step blends rear and front tire grip
 * between a default and a drift friction set according to steering input. Initialize must run
 * before any other call. It rewrites the driveline, differential, suspension, clutch and centre of
 * mass from the DriftConfig, copies the default friction into the vehicle, and attaches the three
 * VPTireFrictionModifier components that later calls write into. UpdateVehicle measures how much
 * of the velocity is sideways. FixedUpdateVehicle rewrites the modifier coefficients, and
 * RefreshSettings rebuilds their curves and passes the rear pair to a VPBurnoutManager if the
 * vehicle has one.
 */
using System;
using UnityEngine;
using VehiclePhysics;
using VPP.Extension;

public class BurnoutDriftController : IDriftController {

    VPVehicleController m_Vehicle;
    /// <summary>
    /// Covers both wheels of axle 0. It stays null until Initialize runs, so SetTireFriction uses
    /// it to tell whether setup has happened.
    /// </summary>
    VPTireFrictionModifier m_TireFrictionModifierFront;
    VPTireFrictionModifier m_TireFrictionModifierRearLeft;
    VPTireFrictionModifier m_TireFrictionModifierRearRight;

    /// <summary>
    /// Assigning members through this property compiles, so Differential.Settings is a reference
    /// type and writes made through it change the vehicle's own differential settings.
    /// </summary>
    VehiclePhysics.Differential.Settings DifferentialSettings
    {
        get { return m_Vehicle.differential; }
    }

    /// <summary>
    /// Sideways share of the velocity, from -1 to 1, written by CalculateDrift in Update; it is 0
    /// at 5 units per second or less.
    /// </summary>
    float m_Drift;

    DriftConfig m_DriftConfig;
    /// <summary>
    /// The input channel value is divided by 10000, so a raw value of 5000 reads as 0.5.
    /// </summary>
    float Steer { get => m_Vehicle.data.Get(VehiclePhysics.Channel.Input, InputData.Steer) / 10000f; }
    float Throttle { get => m_Vehicle.data.Get(VehiclePhysics.Channel.Input, InputData.Throttle) / 10000f; }
    float Mass { get => m_Vehicle.cachedRigidbody.mass; }
    float AngularMotionForce { get => m_DriftConfig.angularMotionForce; }
    float MotionForce { get => m_DriftConfig.motionForce; }
    float MaxSpeed { get => m_DriftConfig.maxSpeed; }
    float MaxSpeedForMotion { get => m_DriftConfig.maxSpeedForMotion; }
    float angularTarget;
    TireFriction.Settings DefaultSettings { get => m_DriftConfig.defaultFrictionSettings.settings; }
    TireFriction.Settings DriftSettings { get => m_DriftConfig.driftFrictionSettings.settings; }
    AnimationCurve FrictionCurve { get => m_DriftConfig.tireFrictionChangesCurve; }
    AnimationCurve AngularMotionCurve { get => m_DriftConfig.angularFoceCurve; }
    /// <summary>
    /// Drivetrain and suspension are set before friction. Each call adds the percentage suspension
    /// increase and the centre-of-mass offset again, so calling it twice compounds both.
    /// </summary>
    public void Initialize(VPVehicleController vehicleBehavior, DriftConfig config) {
        m_Vehicle = vehicleBehavior;
        m_DriftConfig = config;
        InitializeDifferential();
        InitTireFriction();
    }

    public void Initialize(VPVehicleController vehicleBehavior, DriftConfig config, DriftCustomizationsContainer customize) {
        //NOT USED
    }

    public void UpdateVehicle() {
        CalculateDrift();
    }
    public void FixedUpdateVehicle() {
        SetTireFriction();
    }
    /// <summary>
    /// Needs Initialize first, because all three modifier fields are dereferenced without a null
    /// check. This rebuilds each modifier's curves from the coefficients that SetTireFriction last
    /// wrote.
    /// </summary>
    public void RefreshSettings() {
        m_TireFrictionModifierRearLeft.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierRearRight.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierFront.tireFriction.SetupFrictionCurves();
        var manager = m_Vehicle.GetComponent<VPBurnoutManager>();
        if (manager != null) {
            // A new two-element array replaces the manager's array on every call, with the left
            // rear modifier at index 0 and the right rear at index 1.
            manager.rearAxelTireModifiers = new VPTireFrictionModifier[2];
            manager.rearAxelTireModifiers[0] = m_TireFrictionModifierRearLeft;
            manager.rearAxelTireModifiers[1] = m_TireFrictionModifierRearRight;
        }
    }
    void InitializeDifferential() {

        // Driven axles, the two-axle layout and the differential type come straight from the
        // config; the switches below then tune only some cases.
        m_Vehicle.driveline.drivenAxles = m_DriftConfig.drivenAxles;
        m_Vehicle.driveline.twoDrivenAxlesConfig = m_DriftConfig.driveLineType;
        m_Vehicle.differential.type = m_DriftConfig.axeldifferentialType;
        // The burnout setup uses 1 here, while the classic controller uses 0.9.
        m_Vehicle.brakes.handbrakeAxle = 1f;
        switch (m_Vehicle.driveline.twoDrivenAxlesConfig) {
            case Driveline.TwoAxlesConfig.CenterDifferential:
                break;
            case Driveline.TwoAxlesConfig.TorqueSplitter:
                // Only the torque-splitter layout gets fixed values (stiffness 1, preload 1); the
                // other layouts keep whatever the vehicle already had.
                m_Vehicle.torqueSplitter.stiffness = 1;
                m_Vehicle.torqueSplitter.preload = 1;
                break;
            case Driveline.TwoAxlesConfig.HDrive:
                break;
            default:
                break;
        }

        switch (m_Vehicle.differential.type) {
            case Differential.Type.Open:            // Open differential (used in cheaper cars)
                break;

            case Differential.Type.Locked:          // Locked differential (autocross motorsport)
                break;

            case Differential.Type.Viscous:          // Viscous differential (GT3 cars and /similar)
                // Viscous and torque-bias are the only differential types given fixed values; the
                // other types keep their existing settings.
                DifferentialSettings.powerStiffness = 1;
                DifferentialSettings.coastStiffness = 1;
                DifferentialSettings.preload = 4;
                break;

            case Differential.Type.ClutchPack:       // Clutch-pack differential (various race cars)
                break;

            case Differential.Type.TorqueBias:       // Torque-bias differential (various race cars)
                DifferentialSettings.powerRatio = 10;
                DifferentialSettings.coastRatio = 10;
                DifferentialSettings.torquePreload = 100;
                break;

            default:
                break;
        }

        m_Vehicle.tractionControl.enabled = false;
        // The front-left rate is raised by suspensionStiffness percent and then copied to the
        // other three wheels, which overwrites their own rates. For example, 50000 with a
        // stiffness of 20 becomes 50000 + 50000*20/100 = 60000 on all four wheels.
        m_Vehicle.axles[0].leftWheel.springRate += (m_Vehicle.axles[0].leftWheel.springRate * m_DriftConfig.suspensionStiffness) / 100;
        m_Vehicle.axles[0].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].leftWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;

        // Same percentage rule for damping, using suspensionDamper and the front-left damper rate
        // as the base for every wheel.
        m_Vehicle.axles[0].leftWheel.damperRate += (m_Vehicle.axles[0].leftWheel.damperRate * m_DriftConfig.suspensionDamper) / 100;
        m_Vehicle.axles[0].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].leftWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;

        // The clutch becomes a torque converter whose lock speed is the engine's rev-limiter
        // maximum, with a lock ratio bias of 0.01.
        m_Vehicle.clutch.type = Engine.ClutchType.TorqueConverter;
        m_Vehicle.clutch.lockRpm = m_Vehicle.engine.rpmLimiterMax;
        m_Vehicle.clutch.lockRatioBias = 0.01f;
        // Moves the centre of mass up by ComToWheelUp along its parent's local up axis; a negative
        // value lowers it.
        m_Vehicle.centerOfMass.localPosition = m_Vehicle.centerOfMass.localPosition + (Vector3.up * m_DriftConfig.ComToWheelUp);
    }
    void InitTireFriction() {
        // Every coefficient of the default set goes into the vehicle-wide friction, which the
        // modifiers added next then override per axle and wheel.
        m_Vehicle.tireFriction.model = m_DriftConfig.defaultFrictionSettings.model;
        m_Vehicle.tireFriction.settings.A = m_DriftConfig.defaultFrictionSettings.settings.A;
        m_Vehicle.tireFriction.settings.B = m_DriftConfig.defaultFrictionSettings.settings.B;
        m_Vehicle.tireFriction.settings.C = m_DriftConfig.defaultFrictionSettings.settings.C;
        m_Vehicle.tireFriction.settings.D = m_DriftConfig.defaultFrictionSettings.settings.D;
        m_Vehicle.tireFriction.settings.E = m_DriftConfig.defaultFrictionSettings.settings.E;
        m_Vehicle.tireFriction.settings.a = m_DriftConfig.defaultFrictionSettings.settings.a;
        m_Vehicle.tireFriction.settings.b = m_DriftConfig.defaultFrictionSettings.settings.b;
        m_Vehicle.tireFriction.settings.c = m_DriftConfig.defaultFrictionSettings.settings.c;
        m_Vehicle.tireFriction.settings.d = m_DriftConfig.defaultFrictionSettings.settings.d;
        m_Vehicle.tireFriction.settings.adherent = m_DriftConfig.defaultFrictionSettings.settings.adherent;
        m_Vehicle.tireFriction.settings.peak = m_DriftConfig.defaultFrictionSettings.settings.peak;
        m_Vehicle.tireFriction.settings.limit = m_DriftConfig.defaultFrictionSettings.settings.limit;
        // The curves are rebuilt only after all coefficients are written, so they reflect the
        // complete new set.
        m_Vehicle.tireFriction.SetupFrictionCurves();

        InitializeModifiers();
    }
    void InitializeModifiers() {
        // The front pair starts on the default set and each rear wheel starts on the drift set;
        // SetTireFriction overwrites these blends on the first physics step.
        AddFrictionModifier(axle: 0, wheel: VPTireFrictionModifier.Wheel.Both, ref m_TireFrictionModifierFront, m_DriftConfig.defaultFrictionSettings);
        AddFrictionModifier(axle: 1, wheel: VPTireFrictionModifier.Wheel.Left, ref m_TireFrictionModifierRearLeft, m_DriftConfig.driftFrictionSettings);
        AddFrictionModifier(axle: 1, wheel: VPTireFrictionModifier.Wheel.Right, ref m_TireFrictionModifierRearRight, m_DriftConfig.driftFrictionSettings);
    }
    void AddFrictionModifier(int axle, VPTireFrictionModifier.Wheel wheel, ref VPTireFrictionModifier modifier, VehiclePhysics.TireFriction frictionSettings) {
        // Any other modifier with exactly this axle and wheel value is destroyed. The match is
        // exact, so an axle 1 modifier set to Both survives the Left and Right calls. The field's
        // own component is skipped, so it is reused. Unity applies Destroy at the end of the
        // frame, not straight away.
        var components = m_Vehicle.gameObject.GetComponents<VPTireFrictionModifier>();
        for (int i = 0; i < components.Length; i++) {
            if (components[i] != modifier && components[i].axle == axle && components[i].wheel == wheel)
                GameObject.Destroy(components[i]);
        }
        // Unity's overloaded null check also treats a destroyed component as null, so a field left
        // pointing at a destroyed modifier gets a fresh component.
        if (modifier == null)
            modifier = m_Vehicle.gameObject.AddComponent<VPTireFrictionModifier>();
        modifier.tireFriction.model = frictionSettings.model;
        modifier.tireFriction.settings.A = frictionSettings.settings.A;
        modifier.tireFriction.settings.B = frictionSettings.settings.B;
        modifier.tireFriction.settings.C = frictionSettings.settings.C;
        modifier.tireFriction.settings.D = frictionSettings.settings.D;
        modifier.tireFriction.settings.E = frictionSettings.settings.E;
        modifier.tireFriction.settings.a = frictionSettings.settings.a;
        modifier.tireFriction.settings.b = frictionSettings.settings.b;
        modifier.tireFriction.settings.c = frictionSettings.settings.c;
        modifier.tireFriction.settings.d = frictionSettings.settings.d;
        modifier.tireFriction.settings.adherent = frictionSettings.settings.adherent;
        modifier.tireFriction.settings.peak = frictionSettings.settings.peak;
        modifier.tireFriction.settings.limit = frictionSettings.settings.limit;
        // Axle and wheel are written after the coefficients, and SetupFrictionCurves runs last so
        // the curves match the copied values.
        modifier.axle = axle;
        modifier.wheel = wheel;
        modifier.tireFriction.SetupFrictionCurves();
    }

    void CalculateDrift() {
        // The velocity direction is compared with the car's right axis. Velocity (6,0,8) has
        // magnitude 10 and normalises to (0.6,0,0.8); against right (1,0,0) that gives m_Drift =
        // 0.6. Velocity (3,0,4) has magnitude exactly 5, so m_Drift = 0.
        if (m_Vehicle.cachedRigidbody.velocity.magnitude > 5f)
            m_Drift = Vector3.Dot(m_Vehicle.cachedRigidbody.velocity.normalized, m_Vehicle.cachedTransform.right);
        else
            m_Drift = 0f;
    }

    void SetTireFriction() {
        // Skips the update until Initialize has created the modifiers.
        if (m_TireFrictionModifierFront == null)
            return;

        //BURNOUT
        var handBrakePercent = FrictionCurve.Evaluate(Mathf.Abs(Steer));
        // The curve maps the absolute steer to a blend factor, and Mathf.Lerp clamps that factor
        // to 0..1. For example, a factor of 0.25 with default A = 1 and drift A = 2 gives A =
        // 1.25.
        m_TireFrictionModifierRearLeft.tireFriction.settings.A = Mathf.Lerp(DefaultSettings.A, DriftSettings.A, handBrakePercent);
        m_TireFrictionModifierRearLeft.tireFriction.settings.B = Mathf.Lerp(DefaultSettings.B, DriftSettings.B, handBrakePercent);
        m_TireFrictionModifierRearLeft.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, handBrakePercent);
        m_TireFrictionModifierRearLeft.tireFriction.settings.E = Mathf.Lerp(DefaultSettings.E, DriftSettings.E, handBrakePercent);
        m_TireFrictionModifierRearLeft.tireFriction.settings.C = Mathf.Lerp(DefaultSettings.C, DriftSettings.C, handBrakePercent);

        // The right rear copies the left rear's blended values, so both rear tires always carry
        // the same A to E.
        m_TireFrictionModifierRearRight.tireFriction.settings.A = m_TireFrictionModifierRearLeft.tireFriction.settings.A;
        m_TireFrictionModifierRearRight.tireFriction.settings.B = m_TireFrictionModifierRearLeft.tireFriction.settings.B;
        m_TireFrictionModifierRearRight.tireFriction.settings.D = m_TireFrictionModifierRearLeft.tireFriction.settings.D;
        m_TireFrictionModifierRearRight.tireFriction.settings.E = m_TireFrictionModifierRearLeft.tireFriction.settings.E;
        m_TireFrictionModifierRearRight.tireFriction.settings.C = m_TireFrictionModifierRearLeft.tireFriction.settings.C;

        // The front pair uses the same factor but updates only A, B, D and E; its C keeps the
        // value set in AddFrictionModifier. This method never calls SetupFrictionCurves, whereas
        // RefreshSettings does.
        m_TireFrictionModifierFront.tireFriction.settings.A = Mathf.Lerp(DefaultSettings.A, DriftSettings.A, Mathf.Abs(handBrakePercent));
        m_TireFrictionModifierFront.tireFriction.settings.B = Mathf.Lerp(DefaultSettings.B, DriftSettings.B, Mathf.Abs(handBrakePercent));
        m_TireFrictionModifierFront.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, Mathf.Abs(handBrakePercent));
        m_TireFrictionModifierFront.tireFriction.settings.E = Mathf.Lerp(DefaultSettings.E, DriftSettings.E, Mathf.Abs(handBrakePercent));
    }
}
