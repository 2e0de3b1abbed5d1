/*
 * Configures a physics vehicle for off-road driving from a DriftConfig. Initialize writes
 * driveline, differential, anti-lock, traction control, suspension and center of mass, then
 * applies the default tire friction to the vehicle and to three friction modifiers: one for both
 * front wheels and one per rear wheel. All three modifiers get the same default settings.
 * RefreshSettings rebuilds the modifier curves and hands the rear pair to a burnout manager if one
 * is present, so it needs Initialize to have run first.
 */
using UnityEngine;
using VehiclePhysics;
using VPP.Extension;

public class OffroadDriftController : IDriftController
{
    VPVehicleController m_Vehicle;

    /// <summary>
    /// Front covers both wheels of axle 0, the rear pair cover axle 1 left and right;
    /// RefreshSettings needs all three to exist.
    /// </summary>
    VPTireFrictionModifier m_TireFrictionModifierFront;
    VPTireFrictionModifier m_TireFrictionModifierRearLeft;
    VPTireFrictionModifier m_TireFrictionModifierRearRight;

    float m_Drift = 0;
    DriftConfig m_DriftConfig;

    float angularTarget;

    #region input
    VehiclePhysics.Differential.Settings DifferentialSettings { get { return m_Vehicle.differential; } }

    float Steer { get { return m_Vehicle.data.Get(Channel.Input, InputData.Steer) / 10000f; } }
    float Throttle { get { return m_Vehicle.data.Get(Channel.Input, InputData.Throttle) / 10000f; } }
    float Mass { get { return m_Vehicle.cachedRigidbody.mass; } }

    float AngularMotionForce { get { return m_DriftConfig.angularMotionForce; } }
    float MotionForce { get { return m_DriftConfig.motionForce; } }
    float MaxSpeed { get { return m_DriftConfig.maxSpeed; } }
    float MaxSpeedForMotion { get { return m_DriftConfig.maxSpeedForMotion; } }

    VehiclePhysics.TireFriction.Settings DefaultSettings { get { return m_DriftConfig.defaultFrictionSettings.settings; } }
    VehiclePhysics.TireFriction.Settings DriftSettings { get { return m_DriftConfig.driftFrictionSettings.settings; } }
    AnimationCurve FrictionCurve { get { return m_DriftConfig.tireFrictionChangesCurve; } }
    AnimationCurve AngularMotionCurve { get { return m_DriftConfig.angularFoceCurve; } }
    #endregion

    #region Public Methods
    /// <summary>
    /// Initialization with vehicle and drift configuration
    /// * DriftController Interface
    /// </summary>
    /// <param name="vehicleBehavior"></param>
    /// <param name="config"></param>
    public void Initialize(VPVehicleController vehicleBehavior, DriftConfig config)
    {
        // Unlike the drift controller, the rigidbody's angular velocity cap is left unchanged.
        m_Vehicle = vehicleBehavior;

        m_DriftConfig = config;

        // Both read m_DriftConfig, so it must be assigned first; the friction step creates the
        // modifiers that RefreshSettings uses.
        InitializeDifferential();
        InitTireFriction();
    }

    public void Initialize(VPVehicleController vehicleBehavior, DriftConfig config, DriftCustomizationsContainer customize)
    {
    }

    /// <summary>
    /// Updating vehicle that you can use for drift calculation and other
    /// * DriftController Interface
    /// </summary>
    public void UpdateVehicle()
    {
    }

    /// <summary>
    /// FixedUpdate Vehicle to add torque and force to vehicle
    /// * DriftController Interface
    /// </summary>
    public void FixedUpdateVehicle()
    {

    }

    /// <summary>
    /// Refreshing friction settings
    /// * DriftController Interface
    /// </summary>
    public void RefreshSettings()
    {
        // Rebuilds the modifier curves from their current settings fields; relies on the modifiers
        // created during Initialize.
        m_TireFrictionModifierRearLeft.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierRearRight.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierFront.tireFriction.SetupFrictionCurves();
        VPBurnoutManager VPBurnoutManager;
        VPBurnoutManager = m_Vehicle.GetComponent<VPBurnoutManager>();
        if (VPBurnoutManager != null)
        {

            // A new two-element array is assigned on each call, holding the two rear-wheel
            // modifiers.
            VPBurnoutManager.rearAxelTireModifiers = new VPTireFrictionModifier[2];
            VPBurnoutManager.rearAxelTireModifiers[0] = m_TireFrictionModifierRearLeft;
            VPBurnoutManager.rearAxelTireModifiers[1] = m_TireFrictionModifierRearRight;
        }
    }
    #endregion


    #region Private Methods

    void InitializeDifferential()
    {
        // Copies driveline layout and axle differential type before the type-specific tweaks below
        // read them.
        m_Vehicle.driveline.drivenAxles = m_DriftConfig.drivenAxles;
        m_Vehicle.driveline.twoDrivenAxlesConfig = m_DriftConfig.driveLineType;

        m_Vehicle.differential.type = m_DriftConfig.axeldifferentialType;
        // Anti-lock braking and traction control are switched on for every configuration.
        m_Vehicle.antiLock.enabled = true;




        // Only the torque-splitter layout is tuned here, with stiffness and preload both set to 1.
        switch (m_Vehicle.driveline.twoDrivenAxlesConfig)
        {
            case VehiclePhysics.Driveline.TwoAxlesConfig.CenterDifferential:

                break;
            case VehiclePhysics.Driveline.TwoAxlesConfig.TorqueSplitter:
                //torque settings
                m_Vehicle.torqueSplitter.stiffness = 1;
                m_Vehicle.torqueSplitter.preload = 1;
                break;
            case VehiclePhysics.Driveline.TwoAxlesConfig.HDrive:

                break;
            default:
                break;
        }


        //travel settings
        switch (m_Vehicle.differential.type)
        {
            case VehiclePhysics.Differential.Type.Open:
                break;
            case VehiclePhysics.Differential.Type.Locked:
                break;
            // Only the viscous type gets settings: full power and coast stiffness plus a preload
            // of 4; the other types keep their current values.
            case VehiclePhysics.Differential.Type.Viscous:
                //use power and coats together / planetary gears on real cars
                DifferentialSettings.powerStiffness = 1;
                DifferentialSettings.coastStiffness = 1;
                DifferentialSettings.preload = 4;
                break;
            case VehiclePhysics.Differential.Type.ClutchPack:

                break;
            case VehiclePhysics.Differential.Type.TorqueBias:

                break;
            default:
                break;
        }

        //TractionControl settings
        m_Vehicle.tractionControl.enabled = true;

        //suspension settings
        m_Vehicle.axles[0].leftWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate + m_Vehicle.axles[0].leftWheel.springRate * (m_DriftConfig.suspensionStiffness / 100.0f);
        // The line above scales the front-left spring by (1 + suspensionStiffness/100), e.g. 10
        // turns 40000 into 44000, and all four wheels copy it. The scaling uses the current value,
        // so repeated calls stack.
        m_Vehicle.axles[0].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].leftWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;

        m_Vehicle.axles[0].leftWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate + m_Vehicle.axles[0].leftWheel.damperRate * (m_DriftConfig.suspensionDamper / 100.0f);
        // The front-left damper is scaled by suspensionDamper percent and copied to the other
        // wheels; the center of mass is then raised by ComToWheelUp.
        m_Vehicle.axles[0].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].leftWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;

        //setting center of mass
        m_Vehicle.centerOfMass.localPosition = m_Vehicle.centerOfMass.localPosition + Vector3.up * m_DriftConfig.ComToWheelUp;
    }

    /// <summary>
    /// Copies the full default set to the vehicle-wide friction: A to E, a to d, adherent, peak and
    /// limit. It then rebuilds the curves before adding modifiers.
    /// </summary>
    void InitTireFriction()
    {
        //setting friction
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
        m_Vehicle.tireFriction.SetupFrictionCurves();

        InitializeModifiers();
    }

 
    /// <summary>
    /// All three modifiers use the default settings, so front and rear start with identical grip.
    /// </summary>
    void InitializeModifiers()
    {
        AddFrictionModifier(0, VPTireFrictionModifier.Wheel.Both, ref m_TireFrictionModifierFront, m_DriftConfig.defaultFrictionSettings);
        AddFrictionModifier(1, VPTireFrictionModifier.Wheel.Left, ref m_TireFrictionModifierRearLeft, m_DriftConfig.defaultFrictionSettings);
        AddFrictionModifier(1, VPTireFrictionModifier.Wheel.Right, ref m_TireFrictionModifierRearRight, m_DriftConfig.defaultFrictionSettings);
    }

    /// <summary>
    /// Destroys other modifiers already on this axle and wheel, reuses the held one or adds a new
    /// component, then copies every friction field and rebuilds its curves.
    /// </summary>
    void AddFrictionModifier(int axle, VPTireFrictionModifier.Wheel wheel, ref VPTireFrictionModifier modifier, VehiclePhysics.TireFriction frictionSettings)
    {
        VPTireFrictionModifier[] components = m_Vehicle.gameObject.GetComponents<VPTireFrictionModifier>();
        for (int i = 0; i < components.Length; i++)
        {
            if (components[i] != modifier && components[i].axle == axle && components[i].wheel == wheel)
            {
                Object.Destroy(components[i]);
            }
        }

        // A null field gets a new component, written back to the caller's field through ref.
        if (modifier == null)
        {
            modifier = m_Vehicle.gameObject.AddComponent<VPTireFrictionModifier>();
        }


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
        modifier.tireFriction.SetupFrictionCurves();
    }

    void CalculateDrift()
    {
        if (m_Vehicle.cachedRigidbody.velocity.magnitude > 5)
        {
            m_Drift = Vector3.Dot(m_Vehicle.cachedRigidbody.velocity.normalized, m_Vehicle.cachedTransform.right);
        }
        else
        {
            m_Drift = 0;
        }
    }

    void SetTireFriction()
    {
        if (m_TireFrictionModifierFront == null)
        {
            return;
        }
    }
    #endregion
}
