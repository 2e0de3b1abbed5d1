/*
 * Holds the data assets for drift modes. A DriftModeContainer asset lists DriftModeData entries,
 * each pairing a DriftMode with a DriftConfig, and GetDriftConfigOfType picks the config for a
 * mode. DriftConfig groups driveline, suspension, center-of-mass, tire friction and simple
 * handling values, while DriftCustomizationsContainer holds values a player can tune.
 */
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;
using TorveVel.Templates.CarConfigurations;

namespace VPP.Extension
{
    [CreateAssetMenu(fileName = "DriftModesContainer", menuName = "VPP/Extensions/DriftModesContainer", order = 1)]
    public class DriftModeContainer : ScriptableObject
    {
        [SerializeField]
        private List<DriftModeData> driftConfigs;

        /// <summary>
        /// Linear search in list order: the first entry with a matching mode wins, so later
        /// duplicates are ignored. With no match, or an empty list, it returns null.
        /// </summary>
        public DriftConfig GetDriftConfigOfType(DriftMode driftMode)
        {
            foreach(DriftModeData driftModeData in driftConfigs)
            {
                if(driftModeData.driftModeType == driftMode)
                {
                    return driftModeData.driftConfig;
                }
            }
            return null;
        }
    }

    [CreateAssetMenu(fileName = "DriftMode", menuName = "VPP/Extensions/DriftMode", order = 1)]
    public class DriftModeData : ScriptableObject
    {
        public DriftMode driftModeType;
        public DriftConfig driftConfig;
    }

    [System.Serializable]
    public class DriftConfig
    {
        // Car Differential Configurations
        [Header("Car Differential related parameters")]
    public Driveline.DrivenAxles drivenAxles;
        public AxelType axle;
        public Driveline.TwoAxlesConfig driveLineType;
        public Differential.Type axeldifferentialType;
        public Differential.Type innerDifferentialType;


        // Car physics  related parameters
        [Header("Physical behavior parameters")]
        [Tooltip("Center of mass height bases of wheel height")]
        public float ComToWheelUp;
        /// <summary>
        /// SportsDriftController adds this as a percentage of the front-left spring rate, so 25
        /// turns 20000 into 25000. suspensionDamper works the same way on the damper rate.
        /// </summary>
        [Tooltip("Suspension Stiffness in percentage of actual spring and damper")]
        public float suspensionStiffness;
        [Tooltip("Suspension Damper in percentage of actual spring and damper")]
        public float suspensionDamper;

        // Tire friction  related parameters
        [Header("Tire friction related parameters")]
        public AnimationCurve tireFrictionChangesCurve;
        public AnimationCurve angularFoceCurve;
        /// <summary>
        /// Copied field by field into the vehicle's own tire friction and into all three modifiers
        /// created by SportsDriftController.
        /// </summary>
        public TireFriction defaultFrictionSettings;
        public TireFriction driftFrictionSettings;
        public PIDController pIDConfig;
      

        //Open world/Fake pysics handling paramters
        [Header("Fake car physics handling parameters")]
        public float angularMotionForce = 10;
        /// <summary>
        /// The field initializers give these handling values their defaults when a new DriftConfig
        /// is created.
        /// </summary>
        public float motionForce = 5;
        public float maxSpeed =50;
        public float maxSpeedForMotion =50;
    }

    [CreateAssetMenu(fileName = "DriftCustomizations", menuName = "VPP/Extensions/DriftCustomization", order = 1)]
    public class DrifDefaulttCustomization : ScriptableObject
    {
        public DriftCustomizationsContainer driftConfig;
    }

    [System.Serializable]
    public class DriftCustomizationsContainer
    {
        public int tireMass;
        public float tireStiffness;
        public float toeAngle;
        public int springRate;
        public int springDamp;
        public float handBrakeControl;
        public CustomizeDriveLine driveLine;
        public float[] gearRatios;
        public float finalDriveRatio;
        
    }
}
