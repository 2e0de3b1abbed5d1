/*
 * Configures a physics vehicle for drifting and then steers it each step. Setup writes driveline,
 * differential, suspension, center of mass and tire friction from a DriftConfig; the
 * three-argument Initialize first overrides parts of that config from a customization container.
 * Setup also creates three tire friction modifiers: one for both front wheels and one for each
 * rear wheel. UpdateVehicle measures how far the car is sliding sideways. FixedUpdateVehicle uses
 * that value to blend friction, add yaw torque and forward push, and hold speed during a
 * straight-steer slide.
 */
using UnityEngine;
using VehiclePhysics;
using VPP.Extension;

public class CustomizeDriftController : IDriftController
{
    VPVehicleController m_Vehicle;

    /// <summary>
    /// Front covers both wheels of axle 0, the rear pair cover axle 1 left and right;
    /// AddFrictionModifier fills these by ref, and RefreshSettings and the friction setters need
    /// all three to exist.
    /// </summary>
    VPTireFrictionModifier m_TireFrictionModifierFront;
    VPTireFrictionModifier m_TireFrictionModifierRearLeft;
    VPTireFrictionModifier m_TireFrictionModifierRearRight;

    /// <summary>
    /// Dot product of the velocity direction with the car's right vector, so it lies in [-1, 1]: 0
    /// when moving straight ahead, positive when sliding toward the right side; forced to 0 below 5
    /// m/s.
    /// </summary>
    float m_Drift = 0;
    DriftConfig m_DriftConfig;

    float angularTarget;
    /// <summary>
    /// Chosen per driveline by CustomizeData; it stays null after the two-argument Initialize, and
    /// FixedUpdateVehicle then falls back to SetTireFriction.
    /// </summary>
    System.Action frictionSetter;
    /// <summary>
    /// Speed magnitudes stored by MaintainVelocity on each step outside the held-slide state and
    /// reapplied while that state lasts.
    /// </summary>
    float lastSpeed;
    float lastAngularSpeed;

    #region input
    VehiclePhysics.Differential.Settings DifferentialSettings { get { return m_Vehicle.differential; } }

    /// <summary>
    /// Input channels hold values scaled by 10000, so for example 5000 becomes 0.5.
    /// </summary>
    float Steer { get { return m_Vehicle.data.Get(Channel.Input, InputData.Steer) / 10000f; } }
    float Throttle { get { return m_Vehicle.data.Get(Channel.Input, InputData.Throttle) / 10000f; } }
    float Mass { get { return m_Vehicle.cachedRigidbody.mass; } }

    float AngularMotionForce { get { return m_DriftConfig.angularMotionForce; } }
    float MotionForce { get { return m_DriftConfig.motionForce; } }
    float MaxSpeed { get { return m_DriftConfig.maxSpeed; } }
    /// <summary>
    /// The raw speed divided by 1000 is treated as m/s and multiplied by 3.6 to get km/h, e.g.
    /// 20000 gives 20 m/s, then 72 km/h; MaxSpeed and MaxSpeedForMotion are compared with this km/h
    /// value.
    /// </summary>
    float Speed { get { return m_Vehicle.data.Get(Channel.Vehicle, VehicleData.Speed) / 1000f * 3.6f; } }
    float MaxSpeedForMotion { get { return m_DriftConfig.maxSpeedForMotion; } }

    VehiclePhysics.TireFriction.Settings DefaultSettings { get { return m_DriftConfig.defaultFrictionSettings.settings; } }
    VehiclePhysics.TireFriction.Settings DriftSettings { get { return m_DriftConfig.driftFrictionSettings.settings; } }
    /// <summary>
    /// Used as the Lerp weight in the friction setters; Mathf.Lerp clamps it to [0, 1], so curve
    /// values outside that range act as 0 or 1.
    /// </summary>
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
        m_Vehicle = vehicleBehavior;

        // Raises Unity's angular velocity cap (7 rad/s by default) so the added yaw torque can
        // spin the body faster.
        m_Vehicle.GetComponent<Rigidbody>().maxAngularVelocity = 1000;

        m_DriftConfig = config;

        // Both read m_DriftConfig, so it must be assigned first.
        InitializeDifferential();
        InitTireFriction();
    }

    /// <summary>
    /// Writes the customization values into the vehicle and into m_DriftConfig, then runs the same
    /// differential and friction setup from inside CustomizeData.
    /// </summary>
    public void Initialize(VPVehicleController vehicleBehavior, DriftConfig config, DriftCustomizationsContainer customizedDrift)
    {
        m_Vehicle = vehicleBehavior;

        m_Vehicle.GetComponent<Rigidbody>().maxAngularVelocity = 1000;

        m_DriftConfig = config;

        CustomizeData(customizedDrift);
    }

    /// <summary>
    /// Updating vehicle that you can use for drift calculation and other
    /// * DriftController Interface
    /// </summary>
    public void UpdateVehicle()
    {
        CalculateDrift();
    }

    /// <summary>
    /// FixedUpdate Vehicle to add torque and force to vehicle
    /// * DriftController Interface
    /// </summary>
    public void FixedUpdateVehicle()
    {
        // A setter chosen by CustomizeData runs; otherwise the drift-based setter runs.
        if (frictionSetter != null)
        {
            frictionSetter();
        }
        else
        {
            SetTireFriction();
        }

        // Yaw torque is mass × steer × AngularMotionForce × curve(|drift|) × throttle × speed
        // fraction, where InverseLerp clamps Speed/MaxSpeed to [0, 1]; at 60 km/h with MaxSpeed
        // 120 the fraction is 0.5. It is zero with no steer, no throttle or at standstill.
        m_Vehicle.cachedRigidbody.AddTorque(Vector3.up * Mass * Steer * AngularMotionForce * AngularMotionCurve.Evaluate(Mathf.Abs(m_Drift)) * Throttle * Mathf.InverseLerp(0.0f, MaxSpeed, Speed), ForceMode.Force);

        // The push scales with |drift|, so driving straight ahead adds none even at full throttle.
        if (MotionForce > 0)
        {
            m_Vehicle.cachedRigidbody.AddForce(m_Vehicle.cachedTransform.forward * Throttle * Mass * (MotionForce * Mathf.Abs(m_Drift)) * Mathf.InverseLerp(0.0f, MaxSpeedForMotion, Speed), ForceMode.Force);
        }

        // Runs after the forces are queued, so in the held-slide state its velocity write sets the
        // body's speed for this step.
        MaintainVelocity();
    }

    /// <summary>
    /// Refreshing friction settings
    /// * DriftController Interface
    /// </summary>
    public void RefreshSettings()
    {
        // Rebuilds the curves after their settings fields were changed; relies on the modifiers
        // created by InitTireFriction.
        m_TireFrictionModifierRearLeft.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierRearRight.tireFriction.SetupFrictionCurves();
        m_TireFrictionModifierFront.tireFriction.SetupFrictionCurves();
        VPBurnoutManager VPBurnoutManager;
        VPBurnoutManager = m_Vehicle.GetComponent<VPBurnoutManager>();
        if (VPBurnoutManager != null)
        {

            // A new two-element array is assigned on each call, holding the same rear modifiers
            // this controller blends.
            VPBurnoutManager.rearAxelTireModifiers = new VPTireFrictionModifier[2];
            VPBurnoutManager.rearAxelTireModifiers[0] = m_TireFrictionModifierRearLeft;
            VPBurnoutManager.rearAxelTireModifiers[1] = m_TireFrictionModifierRearRight;
        }
    }
    #endregion


    #region Private Methods

    /// <summary>
    /// Each wheel gets the same tire mass, spring rate and damper rate.
    /// </summary>
    void SetWheelCustomizations(VPWheelCollider wheel, DriftCustomizationsContainer data)
    {
        wheel.mass = data.tireMass;
        wheel.springRate = data.springRate;
        wheel.damperRate = data.springDamp;
    }

    //setting the customizations
    void CustomizeData(DriftCustomizationsContainer data)
    {
        // Indexes axles 0 and 1, so the vehicle needs at least two axles.
        SetWheelCustomizations(m_Vehicle.axles[0].leftWheel, data);
        SetWheelCustomizations(m_Vehicle.axles[0].rightWheel, data);
        SetWheelCustomizations(m_Vehicle.axles[1].leftWheel, data);
        SetWheelCustomizations(m_Vehicle.axles[1].rightWheel, data);
        m_Vehicle.steering.toeAngle = data.toeAngle;

        //friction settings
        m_DriftConfig.driftFrictionSettings.settings.B = data.tireStiffness;
        m_Vehicle.brakes.handbrakeAxle = data.handBrakeControl;

        // The driveline sets how many axles are driven and which setter runs each step. RWD blends
        // friction from steer input rather than the measured slide. A value outside the three
        // cases leaves both unchanged.
        switch (data.driveLine)
        {
            case CustomizeDriveLine.AWD:
                m_DriftConfig.drivenAxles = VehiclePhysics.Driveline.DrivenAxles.TwoAxles;
                frictionSetter = SetTireFriction;
                break;
            case CustomizeDriveLine.FWD:
                m_DriftConfig.drivenAxles = VehiclePhysics.Driveline.DrivenAxles.SingleAxle;
                
                //friction calculation
                m_DriftConfig.axle = TorveVel.Templates.CarConfigurations.AxelType.Front;
                frictionSetter = SetTireFriction;
                break;
            case CustomizeDriveLine.RWD:
                m_DriftConfig.drivenAxles = VehiclePhysics.Driveline.DrivenAxles.SingleAxle;
                //friction calculation
                m_DriftConfig.axle = TorveVel.Templates.CarConfigurations.AxelType.Rear;
                frictionSetter = SetTireFrictionForRWD;
                break;
        }

        // Final drive and forward gear ratios come straight from the container; the gear array is
        // assigned, not copied element by element.
        m_Vehicle.differential.gearRatio = data.finalDriveRatio;

        m_Vehicle.gearbox.forwardGearRatios = data.gearRatios;

        // InitializeDifferential reads drivenAxles and axle set above, so it must follow the
        // switch.
        InitializeDifferential();
        InitTireFriction();
    }

    /// <summary>
    /// The slide is held only when |drift| &gt; 0.1, speed is above MaxSpeedForMotion, throttle is
    /// positive and |steer| &lt; 0.1. In that state, velocity keeps its direction but takes the
    /// recorded magnitude, and spin is limited to 10. Recording happens only outside that state, so
    /// the held values come from the last step before it began. E.g. drift 0.3 at 80 km/h, throttle
    /// 0.5, steer 0.05 (with MaxSpeedForMotion below 80) holds the slide.
    /// </summary>
    void MaintainVelocity()
    {
        //setting the velocity directly when drifting
        if (Mathf.Abs(m_Drift) > 0.1f && Speed > MaxSpeedForMotion && Throttle > 0 && Mathf.Abs(Steer) < 0.1f)
        {
            m_Vehicle.cachedRigidbody.velocity = m_Vehicle.cachedRigidbody.velocity.normalized * lastSpeed;
            m_Vehicle.cachedRigidbody.angularVelocity = m_Vehicle.cachedRigidbody.angularVelocity.normalized * Mathf.Clamp(lastAngularSpeed, -10, 10);
            return;
        }

        lastSpeed = m_Vehicle.cachedRigidbody.velocity.magnitude;
        lastAngularSpeed = m_Vehicle.cachedRigidbody.angularVelocity.magnitude;
    }

    void InitializeDifferential()
    {
        // Copies driveline layout and axle differential type from the config before the
        // type-specific tweaks below read them.
        m_Vehicle.driveline.drivenAxles = m_DriftConfig.drivenAxles;
        m_Vehicle.driveline.twoDrivenAxlesConfig = m_DriftConfig.driveLineType;

        m_Vehicle.differential.type = m_DriftConfig.axeldifferentialType;




        // Only the center-differential layout changes anything here: the axle differential is
        // fully stiff and the center differential takes the config's inner type.
        switch (m_Vehicle.driveline.twoDrivenAxlesConfig)
        {
            case VehiclePhysics.Driveline.TwoAxlesConfig.CenterDifferential:
                DifferentialSettings.powerStiffness = 1;
                DifferentialSettings.coastStiffness = 1;
                //center drive
                m_Vehicle.centerDifferential.type = m_DriftConfig.innerDifferentialType;
                break;
            case VehiclePhysics.Driveline.TwoAxlesConfig.TorqueSplitter:
                break;
            case VehiclePhysics.Driveline.TwoAxlesConfig.HDrive:

                break;
            default:
                break;
        }


        switch (m_Vehicle.differential.type)
        {
            case VehiclePhysics.Differential.Type.Open:
                break;
            case VehiclePhysics.Differential.Type.Locked:
                break;
            case VehiclePhysics.Differential.Type.Viscous:
                break;
            case VehiclePhysics.Differential.Type.ClutchPack:
                // Only the clutch-pack type gets lock angles; the other types keep their current
                // settings.
                DifferentialSettings.powerAngle = 10;
                DifferentialSettings.coastAngle = 10;
                break;
            case VehiclePhysics.Differential.Type.TorqueBias:

                break;
            default:
                break;
        }

        //suspension settings
        m_Vehicle.axles[0].leftWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate + m_Vehicle.axles[0].leftWheel.springRate * (m_DriftConfig.suspensionStiffness / 100.0f);
        // The line above scales the front-left spring by (1 + suspensionStiffness/100), e.g. 20
        // turns 30000 into 36000, and all four wheels copy that value. The scaling uses the
        // current value, so it stacks on each call.
        m_Vehicle.axles[0].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].leftWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
        m_Vehicle.axles[1].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;

        m_Vehicle.axles[0].leftWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate + m_Vehicle.axles[0].leftWheel.damperRate * (m_DriftConfig.suspensionDamper / 100.0f);
        // Same pattern as the springs: the front-left damper is scaled by suspensionDamper percent
        // and copied to the other three wheels.
        m_Vehicle.axles[0].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].leftWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
        m_Vehicle.axles[1].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;

        //setting center of mass
        m_Vehicle.centerOfMass.localPosition = m_Vehicle.centerOfMass.localPosition + Vector3.up * m_DriftConfig.ComToWheelUp;

        //setting up axel mode
        if (m_DriftConfig.drivenAxles == VehiclePhysics.Driveline.DrivenAxles.SingleAxle)
        {
            // The AxelType value is cast straight to the driven axle index.
            m_Vehicle.driveline.firstDrivenAxle = (int)m_DriftConfig.axle;

            // Rear drive enables traction control in custom-slip mode with ratio 1;
            // SetTireFrictionForRWD then changes the ratio each step.
            if(m_DriftConfig.axle == TorveVel.Templates.CarConfigurations.AxelType.Rear)
            {
                m_Vehicle.tractionControl.enabled = true;
                m_Vehicle.tractionControl.mode = VehiclePhysics.TractionControl.Mode.CustomSlip;
                m_Vehicle.tractionControl.ratio = 1f;
            }
        }
    }

    /// <summary>
    /// Only A to E of the default settings reach the vehicle-wide friction; the lowercase and limit
    /// fields are left as they were.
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
        m_Vehicle.tireFriction.SetupFrictionCurves();

        InitializeModifiers();

        // Relaxed sleep criteria, applied on every setup.
        m_Vehicle.vehicleSleepCriteria = VehiclePhysics.VehicleBase.VehicleSleepCriteria.Relaxed;
    }

    /// <summary>
    /// The front starts on default friction and the rears on drift friction; the per-step setters
    /// then blend the rears between both.
    /// </summary>
    void InitializeModifiers()
    {
        AddFrictionModifier(0, VPTireFrictionModifier.Wheel.Both, ref m_TireFrictionModifierFront, m_DriftConfig.defaultFrictionSettings);
        AddFrictionModifier(1, VPTireFrictionModifier.Wheel.Left, ref m_TireFrictionModifierRearLeft, m_DriftConfig.driftFrictionSettings);
        AddFrictionModifier(1, VPTireFrictionModifier.Wheel.Right, ref m_TireFrictionModifierRearRight, m_DriftConfig.driftFrictionSettings);
    }

    /// <summary>
    /// Destroys other modifiers already on this axle and wheel, reuses the one held in the field or
    /// adds a new one, then copies every friction field and rebuilds its curves.
    /// </summary>
    void AddFrictionModifier(int axle, VPTireFrictionModifier.Wheel wheel, ref VPTireFrictionModifier modifier, VehiclePhysics.TireFriction frictionSettings)
    {
        VPTireFrictionModifier[] components = m_Vehicle.gameObject.GetComponents<VPTireFrictionModifier>();
        for (int i = 0; i < components.Length; i++)
        {
            if (components[i] != modifier && components[i].axle == axle && components[i].wheel == wheel)
            {
                // Destroy runs at frame end, so the component can still be counted until then; the
                // modifier held in the field is kept and reused below.
                Object.Destroy(components[i]);
            }
        }

        // A null field gets a new component, which is written back to the caller's field through
        // ref.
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

    /// <summary>
    /// E.g. 10 m/s at 30° toward the car's right gives sin 30° = 0.5; at 5 m/s or below the value
    /// is 0, so slow movement never counts as sliding.
    /// </summary>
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

    /// <summary>
    /// Weight = curve(|drift|). Differential stiffness moves from 0.5 to 1, the rear B, D and E
    /// move from default to drift values, and the front changes only D. E.g. weight 0.4 with
    /// default B 10 and drift B 5 gives B 8.
    /// </summary>
    void SetTireFriction()
    {
        // Does nothing until InitializeModifiers has created the front modifier.
        if (m_TireFrictionModifierFront == null)
        {
            return;
        }

        float curveValue = FrictionCurve.Evaluate(Mathf.Abs(m_Drift));

        DifferentialSettings.powerStiffness = Mathf.Lerp(0.5f, 1, curveValue);
        DifferentialSettings.coastStiffness = DifferentialSettings.powerStiffness;

        m_TireFrictionModifierRearLeft.tireFriction.settings.B = Mathf.Lerp(DefaultSettings.B, DriftSettings.B, curveValue);
        m_TireFrictionModifierRearLeft.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, curveValue);
        m_TireFrictionModifierRearLeft.tireFriction.settings.E = Mathf.Lerp(DefaultSettings.E, DriftSettings.E, curveValue);
        // Right rear copies left rear, so both rear wheels always match.
        m_TireFrictionModifierRearRight.tireFriction.settings.B = m_TireFrictionModifierRearLeft.tireFriction.settings.B;
        m_TireFrictionModifierRearRight.tireFriction.settings.D = m_TireFrictionModifierRearLeft.tireFriction.settings.D;
        m_TireFrictionModifierRearRight.tireFriction.settings.E = m_TireFrictionModifierRearLeft.tireFriction.settings.E;

        m_TireFrictionModifierFront.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, curveValue);
    }

    /// <summary>
    /// Same blend as SetTireFriction, but weighted by |steer| instead of the measured slide, so it
    /// reacts to input before the car rotates.
    /// </summary>
    void SetTireFrictionForRWD()
    {
        if (m_TireFrictionModifierFront == null)
        {
            return;
        }

        float curveValue = FrictionCurve.Evaluate(Mathf.Abs(Steer));

        DifferentialSettings.powerStiffness = Mathf.Lerp(0.5f, 1, curveValue);
        DifferentialSettings.coastStiffness = DifferentialSettings.powerStiffness;

        // Any steer keeps traction control at ratio 1. With steer exactly 0, the ratio is Lerp(1,
        // 0.5, curve(0)), e.g. 0.75 if curve(0) is 0.5.
        if (Mathf.Abs(Steer) > 0)
        {
            m_Vehicle.tractionControl.ratio = 1;
        }
        else
        {
            m_Vehicle.tractionControl.ratio = Mathf.Lerp(1, 0.5f, curveValue);
        }

        m_TireFrictionModifierRearLeft.tireFriction.settings.B = Mathf.Lerp(DefaultSettings.B, DriftSettings.B, curveValue);
        m_TireFrictionModifierRearLeft.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, curveValue);
        m_TireFrictionModifierRearLeft.tireFriction.settings.E = Mathf.Lerp(DefaultSettings.E, DriftSettings.E, curveValue);
        m_TireFrictionModifierRearRight.tireFriction.settings.B = m_TireFrictionModifierRearLeft.tireFriction.settings.B;
        m_TireFrictionModifierRearRight.tireFriction.settings.D = m_TireFrictionModifierRearLeft.tireFriction.settings.D;
        m_TireFrictionModifierRearRight.tireFriction.settings.E = m_TireFrictionModifierRearLeft.tireFriction.settings.E;

        m_TireFrictionModifierFront.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, curveValue);
    }
    #endregion
}
