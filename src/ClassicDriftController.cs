/*
 * Sets up a vehicle for classic drifting, then on each physics step blends tire grip between a
 * default and a drift friction set. The rear tires follow steering input and the front tires
 * follow how far the car is sliding sideways. Initialize must run first: it applies the
 * DriftConfig drivetrain, suspension and centre of mass, writes the default friction into the
 * vehicle, and attaches the front, rear-left and rear-right friction modifiers. UpdateVehicle
 * stores the sideways-slide ratio, which FixedUpdateVehicle then reads to blend the front grip.
 * RefreshSettings rebuilds the modifier curves and passes the rear pair to a VPBurnoutManager if
 * one is present.
 */
using System;
using UnityEngine;
using VehiclePhysics;
using VPP.Extension;

public class ClassicDriftController : IDriftController {

    VPVehicleController m_Vehicle;
    /// <summary>
    /// Covers both wheels of axle 0. It stays null before Initialize, which is what SetTireFriction
    /// checks.
    /// </summary>
    VPTireFrictionModifier m_TireFrictionModifierFront;
    VPTireFrictionModifier m_TireFrictionModifierRearLeft;
    VPTireFrictionModifier m_TireFrictionModifierRearRight;

    /// <summary>
    /// Differential.Settings must be a reference type for the member assignments below to compile,
    /// so writes through this property reach the vehicle's differential.
    /// </summary>
    VehiclePhysics.Differential.Settings DifferentialSettings
    {
        get { return m_Vehicle.differential; }
    }

    /// <summary>
    /// Sideways share of the velocity, from -1 to 1, written in Update and read by SetTireFriction
    /// in FixedUpdate for the front blend.
    /// </summary>
    float m_Drift;

    DriftConfig m_DriftConfig;
    /// <summary>
    /// The raw input channel value is scaled down by 10000, so 10000 reads as 1.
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
    /// Repeated calls add the suspension percentage and the centre-of-mass offset again each time.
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
    /// Initialize must have run, since none of the three modifier fields is null-checked here. The
    /// modifiers' curves are rebuilt from their current coefficients.
    /// </summary>
    public void RefreshSettings() {
        m_TireFrictionModifierRearLeft.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierRearRight.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierFront.tireFriction.SetupFrictionCurves();
        var manager = m_Vehicle.GetComponent<VPBurnoutManager>();
        if (manager != null) {
            // The manager gets a fresh array on every call: left rear modifier first, right rear
            // second.
            manager.rearAxelTireModifiers = new VPTireFrictionModifier[2];
            manager.rearAxelTireModifiers[0] = m_TireFrictionModifierRearLeft;
            manager.rearAxelTireModifiers[1] = m_TireFrictionModifierRearRight;
        }
    }
    void InitializeDifferential() {

        m_Vehicle.driveline.drivenAxles = m_DriftConfig.drivenAxles;
        m_Vehicle.driveline.twoDrivenAxlesConfig = m_DriftConfig.driveLineType;
        m_Vehicle.differential.type = m_DriftConfig.axeldifferentialType;
        // This controller uses 0.9 here, while the burnout controller uses 1.
        m_Vehicle.brakes.handbrakeAxle = 0.9f;
        switch (m_Vehicle.driveline.twoDrivenAxlesConfig) {
            case Driveline.TwoAxlesConfig.CenterDifferential:
                break;
            case Driveline.TwoAxlesConfig.TorqueSplitter:
                // Only the torque-splitter layout is given fixed values; the other layouts are
                // left unchanged.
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

            case Differential.Type.Viscous:          // Viscous differential (GT3 cars and similar)
                // The viscous differential is the only type tuned here; the others, torque-bias
                // included, keep their current settings.
                DifferentialSettings.powerStiffness = 1;
                DifferentialSettings.coastStiffness = 1;
                DifferentialSettings.preload = 4;
                break;

            case Differential.Type.ClutchPack:       // Clutch-pack differential (various race cars)
                break;

            case Differential.Type.TorqueBias:       // Torque-bias differential (various race cars)
                break;

            default:
                break;
        }
        // Unlike the burnout controller, this one leaves the clutch unchanged.
        m_Vehicle.tractionControl.enabled = false;
        // The front-left rate grows by suspensionStiffness percent and is then copied to every
        // wheel. A rate of 40000 with a stiffness of 25 becomes 50000 on all four wheels.
        m_Vehicle.axles[0].leftWheel.springRate += (m_Vehicle.axles[0].leftWheel.springRate * m_DriftConfig.suspensionStiffness) / 100;
        m_Vehicle.axles[0].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].leftWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;

        // Damping follows the same rule with suspensionDamper, again based on the front-left
        // wheel.
        m_Vehicle.axles[0].leftWheel.damperRate += (m_Vehicle.axles[0].leftWheel.damperRate * m_DriftConfig.suspensionDamper) / 100;
        m_Vehicle.axles[0].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].leftWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;

        // Shifts the centre of mass along its parent's local up axis by ComToWheelUp.
        m_Vehicle.centerOfMass.localPosition = m_Vehicle.centerOfMass.localPosition + (Vector3.up * m_DriftConfig.ComToWheelUp);
    }
    void InitTireFriction() {
        // Only the model and A to E are copied to the vehicle-wide friction here; the lower-case
        // terms, adherent, peak and limit keep their previous values.
        m_Vehicle.tireFriction.model = m_DriftConfig.defaultFrictionSettings.model;
        m_Vehicle.tireFriction.settings.A = m_DriftConfig.defaultFrictionSettings.settings.A;
        m_Vehicle.tireFriction.settings.B = m_DriftConfig.defaultFrictionSettings.settings.B;
        m_Vehicle.tireFriction.settings.C = m_DriftConfig.defaultFrictionSettings.settings.C;
        m_Vehicle.tireFriction.settings.D = m_DriftConfig.defaultFrictionSettings.settings.D;
        m_Vehicle.tireFriction.settings.E = m_DriftConfig.defaultFrictionSettings.settings.E;

        m_Vehicle.tireFriction.SetupFrictionCurves();

        // Modifier creation has to follow the vehicle-wide setup so that the per-wheel overrides
        // sit on top of it.
        InitializeModifiers();
    }
    void InitializeModifiers() {
        // Front pair on the default set, each rear wheel on the drift set; the next
        // FixedUpdateVehicle replaces both with blends.
        AddFrictionModifier(axle: 0, wheel: VPTireFrictionModifier.Wheel.Both, ref m_TireFrictionModifierFront, m_DriftConfig.defaultFrictionSettings);
        AddFrictionModifier(axle: 1, wheel: VPTireFrictionModifier.Wheel.Left, ref m_TireFrictionModifierRearLeft, m_DriftConfig.driftFrictionSettings);
        AddFrictionModifier(axle: 1, wheel: VPTireFrictionModifier.Wheel.Right, ref m_TireFrictionModifierRearRight, m_DriftConfig.driftFrictionSettings);
    }
    /// <summary>
    /// Any other modifier already on this axle and wheel is destroyed, which takes effect at the end of
    /// the frame. The passed field is reused when it is non-null.
    /// </summary>
    void AddFrictionModifier(int axle, VPTireFrictionModifier.Wheel wheel, ref VPTireFrictionModifier modifier, VehiclePhysics.TireFriction frictionSettings) {
        // Matching needs both axle and wheel to be equal, so a Both modifier on axle 1 is not
        // removed by the Left or Right calls.
        var components = m_Vehicle.gameObject.GetComponents<VPTireFrictionModifier>();
        for (int i = 0; i < components.Length; i++) {
            if (components[i] != modifier && components[i].axle == axle && components[i].wheel == wheel)
                GameObject.Destroy(components[i]);
        }
        // Unity's null check also treats a destroyed component as null, so a stale field is
        // replaced by a new component.
        if (modifier == null)
            modifier = m_Vehicle.gameObject.AddComponent<VPTireFrictionModifier>();
        // Unlike InitTireFriction, the modifier receives every coefficient, including the
        // lower-case terms, adherent, peak and limit.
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
        modifier.axle = axle;
        modifier.wheel = wheel;
        // Curves are rebuilt only once all settings and the axle and wheel are in place.
        modifier.tireFriction.SetupFrictionCurves();
    }

    void CalculateDrift() {
        // For example, velocity (6,0,8) is above 5 in magnitude, and its normalised form dotted
        // with right (1,0,0) gives 0.6. Velocity (3,0,4) has magnitude exactly 5, so it gives 0.
        if (m_Vehicle.cachedRigidbody.velocity.magnitude > 5f)
            m_Drift = Vector3.Dot(m_Vehicle.cachedRigidbody.velocity.normalized, m_Vehicle.cachedTransform.right);
        else
            m_Drift = 0f;
    }

    void SetTireFriction() {
        // Nothing runs until Initialize has created the modifiers.
        if (m_TireFrictionModifierFront == null)
            return;
        // The rear blend factor comes from the absolute steer through the config curve; Mathf.Lerp
        // clamps it to 0..1, so curve values above 1 give the full drift set.
        var handBrakePercent = FrictionCurve.Evaluate(Mathf.Abs(Steer));
        m_TireFrictionModifierRearLeft.tireFriction.settings.A = Mathf.Lerp(DefaultSettings.A, DriftSettings.A, handBrakePercent);
        m_TireFrictionModifierRearLeft.tireFriction.settings.B = Mathf.Lerp(DefaultSettings.B, DriftSettings.B, handBrakePercent);
        m_TireFrictionModifierRearLeft.tireFriction.settings.C = Mathf.Lerp(DefaultSettings.C, DriftSettings.C, handBrakePercent);
        m_TireFrictionModifierRearLeft.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, handBrakePercent);
        m_TireFrictionModifierRearLeft.tireFriction.settings.E = Mathf.Lerp(DefaultSettings.E, DriftSettings.E, handBrakePercent);

        // The right rear takes the left rear's values, so both rear tires stay identical.
        m_TireFrictionModifierRearRight.tireFriction.settings.B = m_TireFrictionModifierRearLeft.tireFriction.settings.B;
        m_TireFrictionModifierRearRight.tireFriction.settings.D = m_TireFrictionModifierRearLeft.tireFriction.settings.D;
        m_TireFrictionModifierRearRight.tireFriction.settings.E = m_TireFrictionModifierRearLeft.tireFriction.settings.E;
        m_TireFrictionModifierRearRight.tireFriction.settings.A = m_TireFrictionModifierRearLeft.tireFriction.settings.A;
        m_TireFrictionModifierRearRight.tireFriction.settings.C = m_TireFrictionModifierRearLeft.tireFriction.settings.C;

        // The front pair uses the same curve but is driven by the absolute sideways ratio. A slide
        // of 0.6 in either direction gives the same front grip, and below 5 units per second the
        // curve is evaluated at 0. All five of A to E are updated, but curves are rebuilt only in
        // RefreshSettings.
        handBrakePercent = FrictionCurve.Evaluate(Mathf.Abs(m_Drift));
        m_TireFrictionModifierFront.tireFriction.settings.A = Mathf.Lerp(DefaultSettings.A, DriftSettings.A, handBrakePercent);
        m_TireFrictionModifierFront.tireFriction.settings.B = Mathf.Lerp(DefaultSettings.B, DriftSettings.B, handBrakePercent);
        m_TireFrictionModifierFront.tireFriction.settings.C = Mathf.Lerp(DefaultSettings.C, DriftSettings.C, handBrakePercent);
        m_TireFrictionModifierFront.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, handBrakePercent);
        m_TireFrictionModifierFront.tireFriction.settings.E = Mathf.Lerp(DefaultSettings.E, DriftSettings.E, handBrakePercent);
    }

}
