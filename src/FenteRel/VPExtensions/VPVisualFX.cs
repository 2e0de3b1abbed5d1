/*
 * Plays a vehicle's fire and smoke particle effects in response to other components and to engine
 * state. OnEnableVehicle subscribes to the exhaust-blast event of VPAudioFmod and to the repair
 * and blast events of VPEngineStaller, and caches the stall smoke's emission, main module and
 * start colour. OnDisableVehicle removes the same handlers. Each frame UpdateVehicle passes the
 * staller's stall amount to SetEngineHeat, which fades the smoke in and scales its emission. Each
 * physics step FixedUpdateVehicle samples engine rpm and load into interpolated values.
 */
using UnityEngine;
using FenteRel.VPMechanicsAddOn;
using VehiclePhysics;

namespace FenteRel.VPExtensions
{
    /// <summary>
    ///  This script is used to sync the exhaust fire and engine stall particle fx
    /// </summary>
    public class VPVisualFX : VehicleBehaviour
    {
        [Header("Exhaust Fire Particles")]
        public ParticleSystem[] exhaustFireParticles;
        public float exhaustFireCutoffRPM;
        public bool enableExhaustFire;
        [Header("Engine stall fire particles")]
        public ParticleSystem engineStallFireParticles;
        public ParticleSystem engineStallSmoke;


        private int[] vehicleData;
        private InterpolatedFloat m_engineRpm = new InterpolatedFloat(0);
        private InterpolatedFloat m_engineLoadRatio = new InterpolatedFloat(0);
        private ParticleSystem.EmissionModule emission;
        private bool isExhaustFired = false;
        private float exhaustFiredTime;
        private Quaternion engineLocalRotation;
        private Vector2 beltOffset;
        private float burstCalculation;
        VPEngineStaller engineStaller;
        ParticleSystem.EmissionModule stallSmokeEmission;
        ParticleSystem.MainModule smokeMainModule;
        Color smokeColor;



        /// <summary>
        /// Stops the engine fire when the staller reports a repair.
        /// </summary>
        private void VPEngineStaller_OnEngineRepair()
        {
            ResetBlastParticles();
        }


        // ON Enable vehicle
        public override void OnEnableVehicle()
        {
            //Initially set the values to the exhaust particles
            for (int i = 0; i < exhaustFireParticles.Length; i++)
            {
                // Exhaust fire particles run at twice normal simulation speed.
                exhaustFireParticles[i].playbackSpeed = 2f;
            }

            // The handlers added here must match the ones OnDisableVehicle removes, or events keep
            // firing into a disabled component.
            GetComponent<VPEngineStaller>().onEngineRepair += VPEngineStaller_OnEngineRepair;
            GetComponent<VPAudioFmod>().onExhaustBlast += VPAudioFmod_onExhaustBlast;
            GetComponent<VPEngineStaller>().onEngineBlast += VPVisualFX_onEngineBlast;
            // The emission and main modules are struct handles into the smoke system, so later
            // writes through them change the live particle system.
            stallSmokeEmission = engineStallSmoke.emission;
            smokeMainModule = engineStallSmoke.main;
            engineStaller = GetComponent<VPEngineStaller>();
            // The inspector start colour is cached once, and SetEngineHeat changes only its alpha.
            smokeColor = smokeMainModule.startColor.color;
            // Smoke starts off until the stall amount rises above 0.3.
            stallSmokeEmission.rateOverTimeMultiplier = 0;
        }


        // On Disable vehicle
        public override void OnDisableVehicle()
        {
            if (GetComponent<VPEngineStaller>())
            {
                GetComponent<VPEngineStaller>().onEngineRepair -= VPEngineStaller_OnEngineRepair;
                GetComponent<VPEngineStaller>().onEngineBlast -= VPVisualFX_onEngineBlast;
            }

            GetComponent<VPAudioFmod>().onExhaustBlast -= VPAudioFmod_onExhaustBlast;

        }

   

        public override void UpdateVehicle()
        {
            // engineStaller is only set in OnEnableVehicle, so SetEngineHeat does not run before
            // the cached smoke modules exist.
            if (engineStaller != null)
            {
                SetEngineHeat(engineStaller.stallAmount);
            }
        }

        public override void FixedUpdateVehicle()
        {
            //Reads the engine rpm and load from the vehicle data.
            vehicleData = vehicle.data.Get(Channel.Vehicle);
            // The integer channel value is divided by 1000 and made positive, so a stored -2500000
            // becomes 2500.
            m_engineRpm.Set(Mathf.Abs(vehicleData[VehicleData.EngineRpm] / 1000f));
            m_engineLoadRatio.Set(Mathf.Abs(vehicleData[VehicleData.EngineLoad] / 1000f));
        }

        /// <summary>
        /// Smoke alpha is the stall amount minus 0.3, and emission is 30 particles per second per
        /// unit of stall amount. For example, 0.8 gives alpha 0.5 and a rate of 24. At 0.3 or below
        /// the rate is zero.
        /// </summary>
        public void SetEngineHeat(float normalizeHit)
        {
            smokeColor.a = normalizeHit - 0.3f;
            // Assigning the colour back is needed because startColor is returned by value.
            smokeMainModule.startColor = smokeColor;
            if (normalizeHit > 0.3f)
            {
                stallSmokeEmission.rateOverTimeMultiplier = normalizeHit * 30;
            }
            else
            {
                stallSmokeEmission.rateOverTimeMultiplier = 0;
            }
        }


        public void ResetBlastParticles()
        {
            engineStallFireParticles.Stop();
        }

        void ProcessExhaustFire()
        {
            if (!isExhaustFired && vehicle.data.Get(Channel.Input, InputData.Throttle) / 10000.0f < 0.5f
                && m_engineLoadRatio.Get() < 0.5f && m_engineRpm.Get() < exhaustFireCutoffRPM && m_engineRpm.Get() > exhaustFireCutoffRPM - 500.0f)
            {
                isExhaustFired = true;
                exhaustFiredTime = Time.time;
                for (int i = 0; i < exhaustFireParticles.Length; i++)
                    exhaustFireParticles[i].Play();

            }
            else if (Time.time - exhaustFiredTime > 1f)
            {
                isExhaustFired = false;
            }
        }

        // ENGINE BLAST FROM ENGINESTALLER.CS
        private void VPVisualFX_onEngineBlast()
        {
            engineStallFireParticles.Play();
        }

        //EXHAUST BLAST FROM VPAUDIOFMOD.CS
        private void VPAudioFmod_onExhaustBlast()
        {
            for (int i = 0; i < exhaustFireParticles.Length; i++)
            {
                // Every exhaust particle system bursts together on each audio blast event.
                exhaustFireParticles[i].Play();
            }
        }

    }
}
