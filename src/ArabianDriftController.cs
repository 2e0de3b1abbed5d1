/*
 * Turns a VPVehicleController into a drift car by rewriting its setup once and then adjusting grip
 * and forces every physics step. Initialize sets the driveline, differential, suspension, centre
 * of mass and base tire friction, and installs three friction modifiers: one for both front
 * wheels, and one each for the rear left and rear right wheels. UpdateVehicle stores a drift
 * factor taken from how much of the velocity points sideways. FixedUpdateVehicle uses that factor
 * to blend grip between the default and drift settings, add yaw torque and forward push, and hold
 * speed in straight drifts. Initialize must run first, because the other methods read the config
 * and modifiers it sets.
 */
using System;
using UnityEngine;
using VehiclePhysics;

public class ArabianDriftController : VPP.Extension.IDriftController
{
	private VPVehicleController m_Vehicle;

	private VPTireFrictionModifier m_TireFrictionModifierFront;

	private VPTireFrictionModifier m_TireFrictionModifierRearLeft;

	private VPTireFrictionModifier m_TireFrictionModifierRearRight;

	/// <summary>
	/// Dot product of the normalized velocity with the car's right axis, so it stays in -1..1: 0
	/// when rolling straight, about ±0.707 at a 45° slide, ±1 when moving fully sideways. Its sign
	/// gives the slide direction, and the code reads it only through Abs.
	/// </summary>
	private float m_Drift;

	private VPP.Extension.DriftConfig m_DriftConfig;

	/// <summary>
	/// Speed and spin magnitudes saved on each step where MaintainVelocity's hold condition fails,
	/// and put back on the body while the condition holds.
	/// </summary>
	private float lastSpeed;

	private float lastAngularSpeed;

	private VehiclePhysics.Differential.Settings DifferentialSettings => m_Vehicle.differential;

	/// <summary>
	/// Input channels hold steer and throttle multiplied by 10000, so dividing gives a fraction,
	/// e.g. 5000 becomes 0.5.
	/// </summary>
	private float Steer => m_Vehicle.data.Get(Channel.Input, InputData.Steer) / 10000f;

	private float Throttle => m_Vehicle.data.Get(Channel.Input, InputData.Throttle) / 10000f;

	private float Mass => m_Vehicle.cachedRigidbody.mass;

	private float AngularMotionForce => m_DriftConfig.angularMotionForce;

	private float MotionForce => m_DriftConfig.motionForce;

	private float MaxSpeed => m_DriftConfig.maxSpeed;

	/// <summary>
	/// The speed channel is divided by 1000 and multiplied by 3.6, which turns m/s into km/h, e.g.
	/// 20000 becomes 20 m/s, then 72 km/h.
	/// </summary>
	private float Speed => m_Vehicle.data.Get(Channel.Vehicle)[VehicleData.Speed] / 1000f * 3.6f;

	private float MaxSpeedForMotion => m_DriftConfig.maxSpeedForMotion;

	private VehiclePhysics.TireFriction.Settings DefaultSettings => m_DriftConfig.defaultFrictionSettings.settings;

	private VehiclePhysics.TireFriction.Settings DriftSettings => m_DriftConfig.driftFrictionSettings.settings;

	private AnimationCurve FrictionCurve => m_DriftConfig.tireFrictionChangesCurve;

	private AnimationCurve AngularMotionCurve => m_DriftConfig.angularFoceCurve;

	public void Initialize(VPVehicleController vehicleBehavior, VPP.Extension.DriftConfig config)
	{
		m_Vehicle = vehicleBehavior;
		// Raises Unity's rigidbody angular velocity cap so the added yaw torque can spin the body
		// faster.
		m_Vehicle.GetComponent<Rigidbody>().maxAngularVelocity = 1000f;
		m_DriftConfig = config;
		InitializeDifferential();
		InitTireFriction();
	}

	public void Initialize(VPVehicleController vehicleBehavior, VPP.Extension.DriftConfig config, VPP.Extension.DriftCustomizationsContainer customize)
	{
	}

	public void UpdateVehicle()
	{
		// The drift factor is computed only here, so every FixedUpdateVehicle step between two
		// calls reads the same value.
		CalculateDrift();
	}

	public void FixedUpdateVehicle()
	{
		SetTireFriction();
		// Yaw torque scales with mass, so heavier cars get matching turn acceleration. Steer sets
		// the direction, the curve of |drift| shapes the strength and throttle gates it.
		// InverseLerp ramps from 0 to 1 up to MaxSpeed, e.g. 50 km/h with MaxSpeed 100 gives half.
		// With zero throttle or zero speed there is no torque.
		m_Vehicle.cachedRigidbody.AddTorque(Vector3.up * Mass * Steer * (AngularMotionForce * AngularMotionCurve.Evaluate(Mathf.Abs(m_Drift))) * Throttle * Mathf.InverseLerp(0f, MaxSpeed, Speed));
		// The forward push grows with |drift|, so it is zero when driving straight, and it only
		// applies when MotionForce is positive.
		if (MotionForce > 0f)
		{
			m_Vehicle.cachedRigidbody.AddForce(m_Vehicle.cachedTransform.forward * Throttle * Mass * (MotionForce * Mathf.Abs(m_Drift)) * Mathf.InverseLerp(0f, MaxSpeedForMotion, Speed));
		}
		MaintainVelocity();
	}

	public void RefreshSettings()
	{
		// Rebuilds the friction curves after their settings change and passes the rear modifiers
		// to a VPBurnoutManager, if one exists. If Initialize has not run, the modifiers are null.
		m_TireFrictionModifierRearLeft.tireFriction.SetupFrictionCurves();
		m_TireFrictionModifierRearRight.tireFriction.SetupFrictionCurves();
		m_TireFrictionModifierFront.tireFriction.SetupFrictionCurves();
		VPBurnoutManager component = m_Vehicle.GetComponent<VPBurnoutManager>();
		if ((bool)component)
		{
			component.rearAxelTireModifiers = new VPTireFrictionModifier[2] { m_TireFrictionModifierRearLeft, m_TireFrictionModifierRearRight };
		}
	}

	private void MaintainVelocity()
	{
		// The hold applies only while sliding, above MaxSpeedForMotion, on throttle and with the
		// wheel near centre. It keeps the direction of motion but pins the speed to the saved
		// value, and caps spin at 10.
		if (Mathf.Abs(m_Drift) > 0.1f && Speed > MaxSpeedForMotion && Throttle > 0f && Mathf.Abs(Steer) < 0.1f)
		{
			m_Vehicle.cachedRigidbody.velocity = m_Vehicle.cachedRigidbody.velocity.normalized * lastSpeed;
			m_Vehicle.cachedRigidbody.angularVelocity = m_Vehicle.cachedRigidbody.angularVelocity.normalized * Mathf.Clamp(lastAngularSpeed, -10f, 10f);
		}
		else
		{
			lastSpeed = m_Vehicle.cachedRigidbody.velocity.magnitude;
			lastAngularSpeed = m_Vehicle.cachedRigidbody.angularVelocity.magnitude;
		}
	}

	private void InitializeDifferential()
	{
		m_Vehicle.driveline.drivenAxles = m_DriftConfig.drivenAxles;
		m_Vehicle.driveline.twoDrivenAxlesConfig = m_DriftConfig.driveLineType;
		m_Vehicle.differential.type = m_DriftConfig.axeldifferentialType;
		// Only the centre-differential layout changes anything here: the axle differential gets
		// full stiffness, and the centre differential gets the configured type.
		switch (m_Vehicle.driveline.twoDrivenAxlesConfig)
		{
		case Driveline.TwoAxlesConfig.CenterDifferential:
			DifferentialSettings.powerStiffness = 1f;
			DifferentialSettings.coastStiffness = 1f;
			m_Vehicle.centerDifferential.type = m_DriftConfig.innerDifferentialType;
			break;
		case Driveline.TwoAxlesConfig.TorqueSplitter:
			break;
		case Driveline.TwoAxlesConfig.HDrive:
			break;
		}
		switch (m_Vehicle.differential.type)
		{
		case VehiclePhysics.Differential.Type.ClutchPack:
			DifferentialSettings.powerAngle = 10f;
			DifferentialSettings.coastAngle = 10f;
			break;
		case VehiclePhysics.Differential.Type.Open:
		case VehiclePhysics.Differential.Type.Locked:
		case VehiclePhysics.Differential.Type.Viscous:
		case VehiclePhysics.Differential.Type.TorqueBias:
			break;
		}
		// The front-left spring rate rises by suspensionStiffness percent, e.g. 30000 with 20
		// gives 36000, and the other three wheels copy it. All four rates end up equal, and
		// calling this again compounds the increase.
		m_Vehicle.axles[0].leftWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate + m_Vehicle.axles[0].leftWheel.springRate * m_DriftConfig.suspensionStiffness / 100f;
		m_Vehicle.axles[0].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
		m_Vehicle.axles[1].leftWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
		m_Vehicle.axles[1].rightWheel.springRate = m_Vehicle.axles[0].leftWheel.springRate;
		// Damper rates follow the same percent-then-copy rule as the springs.
		m_Vehicle.axles[0].leftWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate + m_Vehicle.axles[0].leftWheel.damperRate * m_DriftConfig.suspensionDamper / 100f;
		m_Vehicle.axles[0].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
		m_Vehicle.axles[1].leftWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
		m_Vehicle.axles[1].rightWheel.damperRate = m_Vehicle.axles[0].leftWheel.damperRate;
		// Raises the centre-of-mass transform by ComToWheelUp. The shift adds up on each call.
		m_Vehicle.centerOfMass.localPosition += Vector3.up * m_DriftConfig.ComToWheelUp;
	}

	private void InitTireFriction()
	{
		// The vehicle-wide friction copies only A–E from the defaults. The modifiers below get the
		// full set.
		m_Vehicle.tireFriction.model = m_DriftConfig.defaultFrictionSettings.model;
		m_Vehicle.tireFriction.settings.A = m_DriftConfig.defaultFrictionSettings.settings.A;
		m_Vehicle.tireFriction.settings.B = m_DriftConfig.defaultFrictionSettings.settings.B;
		m_Vehicle.tireFriction.settings.C = m_DriftConfig.defaultFrictionSettings.settings.C;
		m_Vehicle.tireFriction.settings.D = m_DriftConfig.defaultFrictionSettings.settings.D;
		m_Vehicle.tireFriction.settings.E = m_DriftConfig.defaultFrictionSettings.settings.E;
		m_Vehicle.tireFriction.SetupFrictionCurves();
		InitializeModifiers();
		m_Vehicle.vehicleSleepCriteria = VehicleBase.VehicleSleepCriteria.Relaxed;
	}

	private void InitializeModifiers()
	{
		// The rear wheels get separate modifiers that start from the drift settings, so
		// SetTireFriction can blend their grip while the front keeps the defaults.
		AddFrictionModifier(0, VPTireFrictionModifier.Wheel.Both, ref m_TireFrictionModifierFront, m_DriftConfig.defaultFrictionSettings);
		AddFrictionModifier(1, VPTireFrictionModifier.Wheel.Left, ref m_TireFrictionModifierRearLeft, m_DriftConfig.driftFrictionSettings);
		AddFrictionModifier(1, VPTireFrictionModifier.Wheel.Right, ref m_TireFrictionModifierRearRight, m_DriftConfig.driftFrictionSettings);
	}

	private void AddFrictionModifier(int axle, VPTireFrictionModifier.Wheel wheel, ref VPTireFrictionModifier modifier, VehiclePhysics.TireFriction frictionSettings)
	{
		// Removes any other modifier for the same axle and wheel, so only the tracked one is left.
		// Object.Destroy takes effect at the end of the frame.
		VPTireFrictionModifier[] components = m_Vehicle.gameObject.GetComponents<VPTireFrictionModifier>();
		for (int i = 0; i < components.Length; i++)
		{
			if (components[i] != modifier && components[i].axle == axle && components[i].wheel == wheel)
			{
				UnityEngine.Object.Destroy(components[i]);
			}
		}
		// Reuses the modifier passed by ref. On the first call a new one is created and written
		// back into the caller's field.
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

	private void CalculateDrift()
	{
		// Below 5 m/s the factor is zeroed, so slow movement triggers no drift effects.
		if (m_Vehicle.cachedRigidbody.velocity.magnitude > 5f)
		{
			m_Drift = Vector3.Dot(m_Vehicle.cachedRigidbody.velocity.normalized, m_Vehicle.cachedTransform.right);
		}
		else
		{
			m_Drift = 0f;
		}
	}

	private void SetTireFriction()
	{
		// Skips all changes until Initialize has created the modifiers.
		if (m_TireFrictionModifierFront != null)
		{
			// The curve of |drift| gives a blend weight t. Differential stiffness moves from 0.5
			// to 1, the rear B, D and E blend from default to drift and are copied to the right
			// wheel, and the front changes only D. For example, t = 0.5 with default D 1 and drift
			// D 0.6 gives 0.8.
			float curveValue = FrictionCurve.Evaluate(Mathf.Abs(m_Drift));
			DifferentialSettings.powerStiffness = Mathf.Lerp(0.5f, 1f, curveValue);
			DifferentialSettings.coastStiffness = DifferentialSettings.powerStiffness;
			m_TireFrictionModifierRearLeft.tireFriction.settings.B = Mathf.Lerp(DefaultSettings.B, DriftSettings.B, curveValue);
			m_TireFrictionModifierRearLeft.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, curveValue);
			m_TireFrictionModifierRearLeft.tireFriction.settings.E = Mathf.Lerp(DefaultSettings.E, DriftSettings.E, curveValue);
			m_TireFrictionModifierRearRight.tireFriction.settings.B = m_TireFrictionModifierRearLeft.tireFriction.settings.B;
			m_TireFrictionModifierRearRight.tireFriction.settings.D = m_TireFrictionModifierRearLeft.tireFriction.settings.D;
			m_TireFrictionModifierRearRight.tireFriction.settings.E = m_TireFrictionModifierRearLeft.tireFriction.settings.E;
			m_TireFrictionModifierFront.tireFriction.settings.D = Mathf.Lerp(DefaultSettings.D, DriftSettings.D, curveValue);
		}
	}
}
