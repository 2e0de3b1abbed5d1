/*
 * Holds drift-stability settings for a car: a torque stability curve, an on/off switch and factor
 * for counter-steering, and switches for engine-torque control and speed maintenance.
 */
using UnityEngine;
using FenteRel.Extentions;
using FenteRel.Extentions.EVP5;
using FenteRel.Extentions.EVP6;
using DrabeNia.Rally.Drivetrains;
using DrabeNia.Rally.Tires;
using FenteRel.Extentions.EVP7;
using NWH.WheelController3D;

namespace com.FenteRel.KingOfSteering2
{
    public class CarDriftStabilityHelper : MonoBehaviour
    {
        private Rigidbody rigid;
        private float maxEngineTorque;
        public AnimationCurve torqueSatibilityCurve = AnimationCurve.Linear(0, 0, 1, 1);
        public bool applyCounterSteering = true;
        public float counterSteeringFactor = 1f;
        public bool controlEngineTorque = true;
        private bool maintainingSpeed;
        private float maintainedSpeed;
        public bool needToMaintainSpeed = true;

        private void ControlCarEngineTorqueOnDrift()
        {
        }

        /// <summary>
        /// Returns false in every case.
        /// </summary>
        private bool NeedToMaintainSpeed()
        {
            return false;
        }

        private void SetDriftDriveMode()
        {
        }
    }
}
