/*
 * Tracks engine over-revving and turns it into a stall meter. While rpm stays above the limiter
 * minus rpmOffset, stallAmount climbs toward 1 over engineStallMaxTime seconds; once rpm drops
 * below it, the meter drains over engineCoolDownMaxTime. Reaching 1 raises onEngineBlast and
 * latches isEngineStalled, which halts further checks until ResetEngineStall clears it.
 * UpdateVehicle decides which of the two coroutines runs, and SetEngineStallStat keeps at most one
 * of them active.
 */
using UnityEngine;
using System.Collections;
using VehiclePhysics;

namespace FenteRel.VPExtensions
{
    public class VPEngineStaller : VehicleBehaviour
    {
        const int VehicleChannel = 1;
        const int EngineRpmId = 1;

        public float stallAmount;

        public bool isEngineStalled;

        public int rpmOffset = 500;

        public float engineStallMaxTime = 30f;

        public float engineCoolDownMaxTime = 30f;

        /// <summary>
        /// Looked up once and cached. Unity's bool conversion retries the lookup if the component
        /// is missing or destroyed.
        /// </summary>
        VPVehicleController _CachedVPVehicleController;
        public VPVehicleController VPVehicleController
        {
            get
            {
                if (!_CachedVPVehicleController)
                {
                    _CachedVPVehicleController = GetComponent<VPVehicleController>();
                }
                return _CachedVPVehicleController;
            }
        }

        bool isEngineStallerStarted;

        int rpmLimiter;
        /// <summary>
        /// The stallAmount at the moment over-revving began, so stalling resumes from here rather
        /// than from zero.
        /// </summary>
        float lastStallAmount;

        public delegate void OnEngineStallerStarted(bool stat);
        public event OnEngineStallerStarted onEngineStallerStarted;

        public delegate void OnEngineBlast();
        public event OnEngineBlast onEngineBlast;

        public delegate void OnEngineRepair();
        public event OnEngineRepair onEngineRepair;

        public override void OnEnableVehicle()
        {
            stallAmount = 0f;

            // The threshold is in rpm and fixed when the vehicle is enabled: rpmLimiterMax 7000
            // with rpmOffset 500 gives 6500. Later rpmOffset changes apply only after re-enabling.
            rpmLimiter = (int)VPVehicleController.engine.rpmLimiterMax - rpmOffset;
        }

        public override void UpdateVehicle()
        {// called every frame

            if (!isEngineStalled)
            {
                // The bus value is divided by 1000 before comparing, so a raw 6800000 becomes
                // 6800, which is above a 6500 limiter.
                int rpm = VPVehicleController.data.Get(VehicleChannel, EngineRpmId) / 1000;

                // The started flag makes each threshold crossing act once. Rpm exactly equal to
                // the limiter changes nothing.
                if (rpmLimiter < rpm && !isEngineStallerStarted)
                {
                    isEngineStallerStarted = true;
                    lastStallAmount = stallAmount;
                    SetEngineStallStat(true);

                    if (onEngineStallerStarted != null)
                    {
                        onEngineStallerStarted(true);
                    }
                }
                else if (rpmLimiter > rpm && isEngineStallerStarted)
                {
                    isEngineStallerStarted = false;
                    SetEngineStallStat(false);

                    if (onEngineStallerStarted != null)
                    {
                        onEngineStallerStarted(false);
                    }
                }
            }

        }

        public void ResetEngineStall()
        {
            // Coroutines are stopped by name, which only affects those started by name, as
            // SetEngineStallStat does.
            StopCoroutine("StartEngineStalling");
            StopCoroutine("StartEngineCoolDown");
            isEngineStalled = false;
            isEngineStallerStarted = false;
            stallAmount = 0f;
            lastStallAmount = 0f;

            if (onEngineRepair != null)
            {
                onEngineRepair();
            }
        }

        /// <summary>
        /// Forces an immediate blast without waiting for the meter.
        /// </summary>
        public void SetEngineStalled()
        {
            StopCoroutine("StartEngineStalling");
            StopCoroutine("StartEngineCoolDown");
            if (onEngineBlast != null)
            {
                onEngineBlast();
            }
            stallAmount = 1f;
            isEngineStalled = true;
        }

        void SetEngineStallStat(bool isStallingStarted)
        {
            StopCoroutine("StartEngineStalling");
            StopCoroutine("StartEngineCoolDown");
            if (isStallingStarted)
            {
                StartCoroutine("StartEngineStalling");
            }
            else
            {
                StartCoroutine("StartEngineCoolDown");
            }
        }

        IEnumerator StartEngineStalling()
        {
            // Climbs from lastStallAmount at 1/engineStallMaxTime per second. With 30 s, starting
            // from 0.4 takes 18 s to reach 1.
            float rate = 1f / engineStallMaxTime;
            float i = lastStallAmount;

            while (i < 1f)
            {
                i += rate * Time.deltaTime;
                stallAmount = i;
                yield return 0;
            }
            
            // Latching isEngineStalled stops UpdateVehicle from starting the cool-down.
            if(onEngineBlast != null)
            {
                onEngineBlast();
            }
            
            isEngineStalled = true;
        }

        IEnumerator StartEngineCoolDown()
        {
            // Drains from the current stallAmount at 1/engineCoolDownMaxTime per second, so 0.5
            // drains in 15 s with the default 30.
            float rate = 1f / engineCoolDownMaxTime;
            float i = stallAmount;

            while (i > 0f)
            {
                i -= rate * Time.deltaTime;
                stallAmount = i;
                yield return 0;
            }
            
        }
    }
}
