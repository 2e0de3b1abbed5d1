/*
 * Sets up a vehicle for the sports drift mode by rewriting its driveline, suspension, center of
 * mass and tire friction from a DriftConfig. Initialize stores the vehicle and config, applies the
 * driveline and suspension changes, then the friction changes. The friction step ends by creating
 * or refilling three friction modifiers: one for both front wheels and one for each rear wheel.
 * RefreshSettings must run after Initialize, because it rebuilds those three modifiers' curves and
 * hands the rear pair to a burnout manager when the vehicle has one. The per-frame update methods
 * have empty bodies.
 */
using UnityEngine;
using VehiclePhysics;
using VPP.Extension;

// Sport Drift

public class SportsDriftController : IDriftController
{
    private VPVehicleController m_Vehicle;

    /// <summary>
    /// These three are filled by InitializeModifiers through AddFrictionModifier's ref parameter
    /// and stay null until Initialize has run.
    /// </summary>
    private VPTireFrictionModifier m_TireFrictionModifierFront;
    private VPTireFrictionModifier m_TireFrictionModifierRearLeft;
    private VPTireFrictionModifier m_TireFrictionModifierRearRight;

    /// <summary>
    /// Sideways share of the velocity direction set by CalculateDrift, between -1 and 1, or 0 below
    /// the speed threshold.
    /// </summary>
    private float m_Drift;
    private DriftConfig m_DriftConfig;
    private float angularTarget;

    private Differential.Settings DifferentialSettings
    {
        get => m_Vehicle.differential;
    }

    private float Steer
    {
        // The input channel value is divided by 10000, so a stored 10000 reads as 1.0 and -5000 as
        // -0.5; Throttle below scales the same way.
        get => m_Vehicle.data.Get(Channel.Input, InputData.Steer) / 1e4f;
    }

    private float Throttle
    {
        get => m_Vehicle.data.Get(Channel.Input, InputData.Throttle) / 1e4f;
    }

    private float Mass
    {
        get => m_Vehicle.cachedRigidbody.mass;
    }

    /// <summary>
    /// These shortcuts read m_DriftConfig on each access, so they need Initialize to have stored a
    /// config first.
    /// </summary>
    private float AngularMotionForce
    {
        get => m_DriftConfig.angularMotionForce;
    }

    private float MotionForce
    {
        get => m_DriftConfig.motionForce;
    }

    private float MaxSpeed
    {
        get => m_DriftConfig.maxSpeed;
    }

    private float MaxSpeedForMotion
    {
        get => m_DriftConfig.maxSpeedForMotion;
    }

    private TireFriction.Settings DefaultSettings
    {
        get => m_DriftConfig.defaultFrictionSettings.settings;
    }

    private TireFriction.Settings DriftSettings
    {
        get => m_DriftConfig.driftFrictionSettings.settings;
    }

    private AnimationCurve FrictionCurve
    {
        get => m_DriftConfig.tireFrictionChangesCurve;
    }

    private AnimationCurve AngularMotionCurve
    {
        get => m_DriftConfig.angularFoceCurve;
    }



    //Interface implementation
    public void Initialize(VPVehicleController vehicleBehavior, DriftConfig config)
    {
        m_Vehicle = vehicleBehavior;
        // The config must be stored before the two setup steps below, since both read it.
        m_DriftConfig = config;
        InitializeDifferential();
        InitTireFriction();

    }

    public void Initialize(VPVehicleController vehicleBehavior, DriftConfig config, DriftCustomizationsContainer customize)
    {

    }
    public void UpdateVehicle()
    {
    }

    public void FixedUpdateVehicle()
    {
    }

    /// <summary>
    /// Needs Initialize to have created all three modifiers. The burnout manager gets a fresh
    /// two-element array with rear left at index 0 and rear right at index 1.
    /// </summary>
    public void RefreshSettings()
    {
        m_TireFrictionModifierRearLeft.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierRearRight.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierFront.tireFriction.SetupFrictionCurves();

        VPBurnoutManager burnoutManager = m_Vehicle.GetComponent<VPBurnoutManager>();
        if (burnoutManager != null)
        {
            burnoutManager.rearAxelTireModifiers = new VPTireFrictionModifier[2];
            burnoutManager.rearAxelTireModifiers[0] = m_TireFrictionModifierRearLeft;
            burnoutManager.rearAxelTireModifiers[1] = m_TireFrictionModifierRearRight;
        }
    }

    /// <summary>
    /// Copies the driven axles, two-axle layout and differential type from the config, then adjusts
    /// only the torque splitter and viscous cases.
    /// </summary>
    private void InitializeDifferential()
    {
        //Axle&Driveline settings
        m_Vehicle.driveline.drivenAxles = m_DriftConfig.drivenAxles;
        m_Vehicle.driveline.twoDrivenAxlesConfig = m_DriftConfig.driveLineType;
        m_Vehicle.differential.type = m_DriftConfig.axeldifferentialType;

        switch (m_Vehicle.driveline.twoDrivenAxlesConfig)
        {
            case Driveline.TwoAxlesConfig.CenterDifferential:
                break;
            case Driveline.TwoAxlesConfig.TorqueSplitter:
                // With a torque splitter, its stiffness and preload are both set to 1; the other
                // layouts keep their values.
                m_Vehicle.torqueSplitter.stiffness = 1.0f;
                m_Vehicle.torqueSplitter.preload = 1.0f;
                break;
            case Driveline.TwoAxlesConfig.HDrive:
                break;
            default:
                break;
        }

        switch (m_Vehicle.differential.type)
        {
            case Differential.Type.Open:
                break;
            case Differential.Type.Locked:
                break;
            case Differential.Type.Viscous:
                // Only the viscous type is tuned here: stiffness 1 under power and coast, and
                // preload 4.
                DifferentialSettings.powerStiffness = 1f;
                DifferentialSettings.coastStiffness = 1f;
                DifferentialSettings.preload = 4f;
                break;
            case Differential.Type.ClutchPack:
                break;
            case Differential.Type.TorqueBias:
                break;
            default:
                break;
        }
        // Traction control is turned on for every configuration.
        m_Vehicle.tractionControl.enabled = true;
        //Suspension stiffness
        m_Vehicle.axles[0].leftWheel.springRate += (m_Vehicle.axles[0].leftWheel.springRate * m_DriftConfig.suspensionStiffness / 100f);
        // The line above raised the front-left spring rate by suspensionStiffness percent, so
        // 20000 with 25 gives 25000. This line and the next two copy that value to the other three
        // wheels, replacing their own rates, which requires at least two axles.
        m_Vehicle.axles[0].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].leftWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;

        //Suspension Damper
        m_Vehicle.axles[0].leftWheel.damperRate += (m_Vehicle.axles[0].leftWheel.damperRate * m_DriftConfig.suspensionDamper / 100f);
        // Same pattern as the springs: the front-left damper rate scaled by suspensionDamper
        // percent is copied to the other three wheels.
        m_Vehicle.axles[0].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].leftWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;

        //Center Of Mass Up-Wheel Height
        m_Vehicle.centerOfMass.localPosition += Vector3.up * m_DriftConfig.ComToWheelUp;

    }

    /// <summary>
    /// Copies the default friction model and parameters into the vehicle's own tire friction,
    /// rebuilds its curves from them, then creates the per-wheel modifiers.
    /// </summary>
    private void InitTireFriction()
    {
        //Friction Model
        m_Vehicle.tireFriction.model = m_DriftConfig.defaultFrictionSettings.model;
        // Parameters are assigned one field at a time, so the vehicle keeps its existing settings
        // object and takes only the values.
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
       


        //Default Friction Models
        m_Vehicle.tireFriction.SetupFrictionCurves();

        InitializeModifiers();
    }

    private void InitializeModifiers()
    {
        // Axle 0 gets one modifier for both wheels, while axle 1 gets one per side, so
        // RefreshSettings can pass the rear pair to the burnout manager separately.
        AddFrictionModifier(0, VPTireFrictionModifier.Wheel.Both, ref m_TireFrictionModifierFront,m_DriftConfig.defaultFrictionSettings);
        AddFrictionModifier(1, VPTireFrictionModifier.Wheel.Left, ref m_TireFrictionModifierRearLeft,m_DriftConfig.defaultFrictionSettings);
        AddFrictionModifier(1, VPTireFrictionModifier.Wheel.Right, ref m_TireFrictionModifierRearRight,m_DriftConfig.defaultFrictionSettings);
    }

    /// <summary>
    /// Keeps one modifier per axle and wheel pair. Other matching components already on the vehicle
    /// are destroyed before the stored modifier is filled in or a new one is added.
    /// </summary>
    private void AddFrictionModifier(int axle, VPTireFrictionModifier.Wheel wheel, ref VPTireFrictionModifier modifier, TireFriction frictionSettings)
    {

        // On the first call the ref field is still null, so every matching component found here
        // differs from it and is destroyed. Object.Destroy takes effect at the end of the frame.
        VPTireFrictionModifier[] existingModifiers = m_Vehicle.gameObject.GetComponents<VPTireFrictionModifier>();

        for(int i = 0; i < existingModifiers.Length; i++)
        {
            if(existingModifiers[i].axle == axle && existingModifiers[i].wheel == wheel && existingModifiers[i] != modifier)
            {
                Object.Destroy(existingModifiers[i]);
            }
        }
        // A new component is added only when none is stored yet; otherwise the stored one is
        // overwritten in place.
        if(modifier == null)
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

            // Curves are rebuilt after all parameters, axle and wheel are set, so they reflect the
            // copied values.
            modifier.tireFriction.SetupFrictionCurves();
        
    }

    private void CalculateDrift()
    {
        // Below a speed of 5 the direction is treated as zero drift. Above it, sliding straight
        // along the car's right axis gives 1, and driving straight ahead gives 0.
        if (m_Vehicle.cachedRigidbody.velocity.magnitude > 5f)
        {
            m_Drift = Vector3.Dot(m_Vehicle.cachedRigidbody.velocity.normalized, m_Vehicle.cachedTransform.right);
        }
        else
        {
            m_Drift = 0;
        }
    }

    private void SetTireFriction()
    {
        if(m_TireFrictionModifierFront == null)
        {
            return;
        }
    }
}
