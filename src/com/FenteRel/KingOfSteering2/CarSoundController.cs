/*
 * Plays a car engine sound through an FMOD Studio event. InitializeSound enforces library order,
 * looks up the event description, creates an instance, attaches and parameterises it, applies the
 * player's SFX volume, then starts it. The fuel callbacks enable or disable this component only
 * for events whose instance id matches this GameObject.
 */
using DrabeNia.Rally;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class CarSoundController : MonoBehaviour
    {
        [FMODUnity.EventRef]
        public string engineEventRef;
        public int engineType = 1;//==> 1 for start animation and 2 is without start animation..
        public Transform soundAttachTransform;
        private FMOD.Studio.EventDescription eventDescription;
        private FMOD.Studio.EventInstance engineEvent;

        public float defaultVolume = 1;
        /// <summary>
        /// Five per-gear factors.
        /// </summary>
        public float[] rpmGearFactor = new float[5] { 5, 5, 2.5f, 1f, 0.25f };
        public float newRpm;
        public float smoothRpm;
        public float superSmoothRpm;
        public float load;
        public float engineSoundInertia = 10000;
        public float originalRPM;
        public bool isNetworkSound;

        /// <summary>
        /// The id comparison makes the component ignore refuelling events raised for other cars.
        /// </summary>
        private void FuelController_onRefuelingStarted(int instanceId)
        {
            if (instanceId == gameObject.GetInstanceID())
            {
                enabled = true;
            }
        }
        private void FuelController_onRefuelingEnd(int instanceId)
        {
            if (instanceId == gameObject.GetInstanceID())
            {
                if (!enabled)
                {
                    enabled = true;
                }
            }
        }
        /// <summary>
        /// Running out of fuel disables only this component. The FMOD instance itself is not
        /// stopped here.
        /// </summary>
        private void FuelController_onRunningOutOfFuel(int instanceId)
        {
            if (instanceId == gameObject.GetInstanceID())
            {
                enabled = false;
            }
        }


        #region Client_Events
        public void SetVolume(float value)
        {
            // The isValid check ignores volume calls made before the instance is created.
            if (engineEvent.isValid())
            {
                // An input of 0–1 maps to a volume of 0–0.5, so 1 gives 0.5.
                engineEvent.setVolume(Mathf.Lerp(0, 0.5f, value));
            }
        }

        #endregion

        #region FMOD_Functions
        private void InitializeSound() {
            FMODUnity.RuntimeUtils.EnforceLibraryOrder();
            // Lookup must come before SetAttribute, which reads eventDescription.is3D.
            Lookup();
            engineEvent = FMODUnity.RuntimeManager.CreateInstance(engineEventRef);
            SetAttribute();
            // Runs after CreateInstance, so the instance is valid and the volume is applied before
            // start.
            SetVolume(PlayerManager.instance.playerData.SFXVol);
            engineEvent.start();
        }

        void Lookup()
        {
            eventDescription = FMODUnity.RuntimeManager.GetEventDescription(engineEventRef);
        }

        void SetAttribute()
        {
            bool is3D;
            // A 3D event gets an initial position from the attach transform and follows it through
            // AttachInstanceToGameObject. The optional Rigidbody is passed along.
            eventDescription.is3D(out is3D);

            var rigidbody = GetComponent<Rigidbody>();

            if (is3D)
            {
                var transform = GetComponent<Transform>();
                if (soundAttachTransform != null)
                {
                    engineEvent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(soundAttachTransform));
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(engineEvent, soundAttachTransform, rigidbody);
                }
                else
                {
                    engineEvent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform));
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(engineEvent, transform, rigidbody);
                }
            }
            else
            {
                FMODUnity.RuntimeManager.AttachInstanceToGameObject(engineEvent, transform, rigidbody);
            }
            // Sends engineType to the event's "Type" parameter.
            engineEvent.setParameterValue("Type", engineType);
        }

        void UpdateRPM()
        {
        }

        void UpdateEventAtrributes()
        {
        }
        #endregion
    }
}
