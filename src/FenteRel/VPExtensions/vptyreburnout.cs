/*
 * Tracks heat and wear for one tyre of a wheel-collider vehicle and drives its smoke, spark and
 * rim-glow particles. Awake caches particle modules. Start finds the wheel's entry in the
 * vehicle's wheel state array, waiting in a coroutine if the array is not filled yet, and then
 * places the particles. Each Update turns tyre slip into a burnout value, builds heat clamped to
 * 0–100 and drains tyre strength. When strength hits zero, BlastTire stops the smoke, sets ground
 * penetration to zero and notifies the parent VPBurnoutManager, and rim sparks and a spinning heat
 * ring play from then on. ResetTire restores strength and heat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;

namespace FenteRel.VPExtensions
{
    /// <summary>
    /// Allows you to add burnout and tyre blast behavior to any existing Wheel Collider-based vehicle.
    /// </summary>
    [RequireComponent(typeof(VPWheelCollider))]
    public class VPTyreBurnout : MonoBehaviour
    {
        // Exposed settings:

        [Header("Wheel Config")]
        public int axle;
        /// <summary>
        /// Together with axle, this picks the wheel state. Right also sets the side of the smoke
        /// offset and the side value reported on a blast.
        /// </summary>
        public VehicleBase.WheelPos wheelPos;

        [Header("Burnout particles")]
        public ParticleSystem burnoutParticle;
        public ParticleSystem burnoutDownParticle;

        [Header("Rim Skid Particles")]
        public ParticleSystem rimSkidParticle;
        [Header("Rim Heat circle Particles")]
        public ParticleSystem rimHeatCircleParticle;
        public ParticleSystem tireBlastParticles;

        [Tooltip("Particle circular (speening) min speed")]
        public float minArcSpeed = 3;
        [Tooltip("Particle circular (speening) max speed")]
        public float maxArcSpeed = 8;
        /// <summary>
        /// Main smoke rate is combined slip times this value times 3. The ground smoke uses
        /// maxWorldParticleCount instead.
        /// </summary>
        public float maxParticleCount = 15;
        public float maxWorldParticleCount = 1;

        [Header("Burnout properties")]
        [Tooltip("Tire default health")]
        public float tireStrength = 100;
        [Range(1, 20)]
        [Tooltip("High value means how immediate tire goes on full heat")]
        public float tireHeatStrength = 5;
        [Range(0.1f,5)]
        [Tooltip("High value means low strength tire. How much damage does tire gets when tire is on full heating")]
        public float tireDamageMaxHeat = 1;
        [Tooltip("High value means tire cool down immediately")]
        [Range(0,5)]
        public float tireCoolDownFactor = 0.05f;
        public float maxSparksParticleCount = 15;

        // Private:

        VPWheelCollider attachedWheel;
        VehicleBase.WheelState wheelState;

        /// <summary>
        /// Kept between 0 and 100 and readable by other classes in the assembly.
        /// </summary>
        internal float totalHeat;

        float tireBurnout = 0;

        ParticleSystem.ShapeModule particleShape;
        ParticleSystem.EmissionModule particleEmmis, downParticleEmmis, sparksParticleEmmis;
        ParticleSystem.RotationOverLifetimeModule rimHeatlifeRotation;
        ParticleSystem.MainModule rimHeatMainModule, downParticleMain;

        int wheelIndex = 0;

        /// <summary>
        /// When false, heat still builds but tyre strength is never drained.
        /// </summary>
        internal bool allowBurnOut = true;

        ////////////////////////////////////////////// 

        void Awake()
        {
            // This runs in Awake so the cached module handles exist before Start's Init and any
            // Update.
            InitParticles();
        }

        void Start()
        {
            attachedWheel = GetComponent<VPWheelCollider>();
            // Obtain wheel state from our vehicle.
            wheelIndex = attachedWheel.vehicle.GetWheelIndex(axle, wheelPos);
            // An index past the array end means the vehicle has not filled its wheel states yet.
            if (wheelIndex < attachedWheel.vehicle.wheelState.Length)
            {
                wheelState = attachedWheel.vehicle.wheelState[wheelIndex];
            }
            // The wheelState structure is not initialized yet.
            // We wait until it is.
            else
            {
                StartCoroutine("WaitAndFetchIndex");
            }

            // Init needs only attachedWheel, so it runs even while the wheel state is still
            // pending.
            Init();
        }

        IEnumerator WaitAndFetchIndex() //This needed a delay
        {
            // Checks once per frame until the vehicle's wheel state array is long enough.
            while (wheelIndex >= attachedWheel.vehicle.wheelState.Length)
                yield return 0;

            wheelState = attachedWheel.vehicle.wheelState[wheelIndex];
        }

        void Update()
        {
            // The wheel state may still be pending from WaitAndFetchIndex.
            if (wheelState == null)
                return;

            // Positive longitudinal slip gives -1, and zero or negative slip gives +1. This sign
            // flips the particle spin and the ground-smoke direction.
            int directionMultiplier = wheelState.tireSlip.y > 0 ? -1 : 1;

            // Added Values are needed for tire burnout in reverse.
            tireBurnout = Mathf.Abs(wheelState.tireSlip.y / 20) + Mathf.Abs(wheelState.tireSlip.x / 10);

            if (tireBurnout < 0.1f)
                tireBurnout = -tireCoolDownFactor;


            // With burnout 0.7 and the default heat strength of 5, heat rises 3.5 per second and
            // reaches 100 in about 29 s.
            totalHeat += tireBurnout * Time.deltaTime * tireHeatStrength;
            totalHeat = Mathf.Clamp(totalHeat, 0, 100);

            if (tireStrength > 0)
            {
                // Set the particle Circular speed
                particleShape.arcSpeedMultiplier = Mathf.Lerp(minArcSpeed, maxArcSpeed, wheelState.tireSlip.y / 10) * directionMultiplier;

                float particCount = wheelState.combinedTireSlip * maxParticleCount;
                // Combined slip 0.5 with the default 15 gives 22.5 particles per second.
                particleEmmis.rateOverTime = particCount * 3;
                particCount = wheelState.combinedTireSlip * maxWorldParticleCount;
                downParticleEmmis.rateOverTime = particCount;

                // This copies the start-speed curve, sets a range of 2–5 pointing against the spin
                // direction and writes it back.
                downParticleSpeed = downParticleMain.startSpeed;
                downParticleSpeed.constantMax = 5 * -directionMultiplier;
                downParticleSpeed.constantMin = 2 * -directionMultiplier;
                downParticleMain.startSpeed = downParticleSpeed;

                if (allowBurnOut)
                {
                    // Burnout is recomputed because the earlier value may have been replaced by
                    // the negative cooling value.
                    tireBurnout = Mathf.Abs(wheelState.tireSlip.y / 20) + Mathf.Abs(wheelState.tireSlip.x / 10);
                    if (tireBurnout > 0.1f)
                        tireStrength -= totalHeat / 100 * tireDamageMaxHeat * tireBurnout * Time.deltaTime;

                    tireStrength = Mathf.Clamp(tireStrength, 0, 100);

                    // After the blast, strength stays at 0, so later frames take the rim branch
                    // below.
                    if (tireStrength == 0)
                        BlastTire();
                }

                // Rim effects stop whenever the tyre has strength again, for example after
                // ResetTire.
                if (rimSkidParticle.isPlaying) rimSkidParticle.Stop();
                if (rimHeatCircleParticle.isPlaying) rimHeatCircleParticle.Stop();
            }
            else
            {
                if (!rimSkidParticle.isPlaying) rimSkidParticle.Play();
                sparksParticleEmmis.rateOverTime = wheelState.combinedTireSlip * maxSparksParticleCount;
                // A direction of +1 yaws the spark emitter 180° so the sparks fly the other way.
                if (directionMultiplier > 0)
                {
                    rimSkidParticle.transform.localEulerAngles = new Vector3(-5, 180, 0);
                }
                else
                {
                    rimSkidParticle.transform.localEulerAngles = new Vector3(-5, 0, 0);
                }



                if (!rimHeatCircleParticle.isPlaying) rimHeatCircleParticle.Play();
                // The heat ring spins 1800° per second in the wheel's slip direction.
                rimHeatlifeRotation.zMultiplier = 1800 * directionMultiplier;
                var rimHeatMinMaxColor = rimHeatMainModule.startColor;
                var rimCurretColor = rimHeatMinMaxColor.color;
                // Ring alpha is burnout divided by tireDamageMaxHeat. Burnout 0.7 with the default
                // 1 gives alpha 0.7.
                rimCurretColor.a = tireBurnout / tireDamageMaxHeat;
                rimHeatMinMaxColor.color = rimCurretColor;
                // startColor is a struct copy, so the edited gradient must be written back.
                rimHeatMainModule.startColor = rimHeatMinMaxColor;

            }

        }

        IEnumerator WaitAndSetRadius()
        {
            // Waits for the end of the frame before reading the wheel radius.
            yield return new WaitForEndOfFrame();
            particleShape.radius = attachedWheel.radius + 0.1f;
            rimSkidParticle.transform.localPosition = Vector3.down * attachedWheel.radius;
            ParticleSystem.MinMaxCurve curveVal = rimHeatMainModule.startSize;
            // For a radius of 0.3, wheelSize is 0.66 and the ring start size ranges from 0.792 to
            // 0.99.
            float wheelSize = attachedWheel.radius * 2.2f;
            curveVal.constantMin = wheelSize + wheelSize*0.2f;
            curveVal.constantMax = wheelSize+ wheelSize * 0.5f;
            rimHeatMainModule.startSize = curveVal;
        }

        public void BlastTire()
        {
            tireStrength = 0;
            // Zeroes both smoke emitters so only blast and rim effects remain.
            particleEmmis.rateOverTime = 0;
            downParticleEmmis.rateOverTime = 0;

            tireBlastParticles.Play();

            tireBurnout = 0;

            if (attachedWheel != null)
            {
                attachedWheel.groundPenetration = 0;
            }

            // Reports 1 for a right wheel and 0 for any other position.
            int side = wheelPos == VehicleBase.WheelPos.Right ? 1 : 0;
            // A VPBurnoutManager must exist on this object or a parent, or this call throws.
            GetComponentInParent<VPBurnoutManager>().OnTireBlast(side);

            // This is called to set radius of the smoke
            StartCoroutine(WaitAndSetRadius());
        }

        public void ResetTire()
        {
            // Strength back at 100 sends the next Update into the intact branch, which stops the
            // rim particles.
            tireStrength = 100;
            tireBurnout = 0;
            totalHeat = 0;
            sparksParticleEmmis.rateOverTime = 0;
        }

        IEnumerator WaitAndSetParticlePosition()
        {
            // After 3 seconds, re-applies Init's wheel-relative placement.
            yield return new WaitForSeconds(3);
            burnoutParticle.transform.localPosition = attachedWheel.wheelTransform.localPosition;
            // Offsets 0.05 toward local left for right wheels and toward local right otherwise.
            burnoutParticle.transform.localPosition += (Vector3.left * 0.05f) * ((wheelPos == VehicleBase.WheelPos.Right) ? 1f : -1f);
        }

        private void Init()
        {
            particleShape.radius = attachedWheel.radius - 0.05f;
            burnoutParticle.transform.localPosition = attachedWheel.wheelTransform.localPosition;
            burnoutParticle.transform.localPosition += (Vector3.left * 0.05f) * ((wheelPos == VehicleBase.WheelPos.Right) ? 1f : -1f);

            // Ground smoke sits 0.1 above the bottom of the wheel.
            burnoutDownParticle.transform.localPosition = Vector3.down * (attachedWheel.radius - 0.1f);
            // Queue 3001 draws this after Unity's default Transparent queue of 3000. Reading
            // material gives this renderer its own material instance.
            burnoutDownParticle.GetComponent<ParticleSystemRenderer>().material.renderQueue = 3001;


            // Reset Position of particles after 3 sec in the case of teleport and other phisics glitches
            StartCoroutine("WaitAndSetParticlePosition");
        }

        void InitParticles()
        {
            particleShape = burnoutParticle.shape;
            particleEmmis = burnoutParticle.emission;
            downParticleEmmis = burnoutDownParticle.emission;
            sparksParticleEmmis = rimSkidParticle.emission;
            rimHeatlifeRotation = rimHeatCircleParticle.rotationOverLifetime;
            rimHeatMainModule = rimHeatCircleParticle.main;
            downParticleMain = burnoutDownParticle.main;
        }

        /// <summary>
        /// A scratch copy of the ground smoke's start-speed curve, reused by Update each frame.
        /// </summary>
        ParticleSystem.MinMaxCurve downParticleSpeed;
    }

}
