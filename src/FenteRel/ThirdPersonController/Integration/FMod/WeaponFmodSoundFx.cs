/*
 * Plays FMOD Studio events for a weapon in response to item events raised on the character's root
 * object. FModSound wraps one event path and has two ways to play it. Looping sounds go through a
 * held EventInstance that is stopped and released before each new play. One-shot sounds are fired
 * at a position and are not tracked. WeaponFmodSoundFx caches its own transform and rigidbody in
 * Awake and subscribes to use, stop-use and reload events while enabled. It maps those events onto
 * its sound slots, using each slot's oneShot flag to choose between the two playback paths.
 */
using Opsive.ThirdPersonController;
using UnityEngine;

namespace FenteRel.ThirdPersonController.Integration.FMod
{

    /// <summary>
    /// Serializable so each slot's fields can be edited in the inspector of the owning component.
    /// </summary>
    [System.Serializable]
    public class FModSound
    {
        /// <summary>
        /// EventRef marks the string as an FMOD event path for the editor's event picker; every
        /// play method does nothing when it equals the empty string.
        /// </summary>
        [FMODUnity.EventRef]
        public string soundEvent;
        /// <summary>
        /// Selects fire-and-forget playback (PlayOnShot) over a tracked, attached instance (Play);
        /// WeaponFmodSoundFx reads it to decide which one to call.
        /// </summary>
        public bool oneShot;

        /// <summary>
        /// Holds the instance last started by Play so Stop can end it; a default-valued handle
        /// fails isValid, so Stop before any Play does nothing.
        /// </summary>
        private FMOD.Studio.EventInstance instance;

        private Transform m_transform;
        private Rigidbody m_rigidbody;


        /// <summary>
        /// Caches the transform and rigidbody that the parameterless Play and PlayOnShot overloads
        /// use, so those overloads need this call first.
        /// </summary>
        public void Init(Transform transform, Rigidbody rigidbody)
        {
            this.m_rigidbody = rigidbody;
            this.m_transform = transform;
        }

        public void Play(Transform transform, Rigidbody rigidbody)
        {
            if (!soundEvent.Equals(string.Empty))
            {
                // Stopping first keeps at most one tracked instance per FModSound, so repeated
                // plays never leave an earlier instance running unreleased.
                Stop();
                this.instance = FMODUnity.RuntimeManager.CreateInstance(soundEvent);

                if (instance.isValid())
                {
                    instance.start();
                    // Attaching after start makes the instance follow the transform, with the
                    // rigidbody passed along for the 3D attributes.
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(instance, transform, rigidbody);
                }
            }

        }

        public void Play()
        {
            if (!soundEvent.Equals(string.Empty))
            {
                Stop();
                this.instance = FMODUnity.RuntimeManager.CreateInstance(soundEvent);

                if (instance.isValid())
                {
                    instance.start();
                    FMODUnity.RuntimeManager.AttachInstanceToGameObject(instance, m_transform, m_rigidbody);
                }
            }

        }


        public void PlayOnShot(Transform transform)
        {
            if (!soundEvent.Equals(string.Empty))
            {
                // PlayOneShot plays at a fixed world position; the sound does not follow the
                // weapon afterwards and cannot be ended through Stop.
                FMODUnity.RuntimeManager.PlayOneShot(soundEvent, transform.position);
            }
        }

        public void PlayOnShot()
        {
            if (!soundEvent.Equals(string.Empty))
            {
                FMODUnity.RuntimeManager.PlayOneShot(soundEvent, this.m_transform.position);
            }
        }


        public void Stop()
        {

            if (instance.isValid())
            {
                // ALLOWFADEOUT lets the event play its fade-out, and release frees the instance
                // once it has stopped.
                instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                instance.release();
            }

        }
    }



    //Component that will be attached to the weapon
    public partial class WeaponFmodSoundFx : MonoBehaviour
    {

        public FModSound fireSound;
        public FModSound fireStopSound;
        public FModSound reloadSound;
        public FModSound coolDownSound;

        /// <summary>
        /// True while a looping fire sound started by OnItemUse is running, so repeated use events
        /// do not restart it and OnItemStopUse knows to play the stop sound.
        /// </summary>
        private bool m_inUse;

        private Transform m_transform;
        private GameObject m_GameObject;
        private Rigidbody m_rigidBody;

        private void Awake()
        {
            this.m_GameObject = gameObject;
            this.m_transform = this.m_GameObject.transform;
            this.m_rigidBody = this.m_GameObject.GetComponent<Rigidbody>();

        }
        void OnEnable()
        {
            RegisterEvents();
        }

        void OnDisable()
        {
            UnregisterEvents();
        }

        private void RegisterEvents()
        {
            // Listens on the top of the hierarchy, so item events raised on the character object
            // reach this component on the weapon below it.
            EventHandler.RegisterEvent(this.transform.root.gameObject, "OnItemUse", OnItemUse);
            EventHandler.RegisterEvent(this.transform.root.gameObject, "OnItemStopUse", OnItemStopUse);
            EventHandler.RegisterEvent(this.transform.root.gameObject, "OnItemReload", OnItemReload);
        }

        private void UnregisterEvents()
        {

            // Mirrors RegisterEvents with the same object, names and handlers, so disabling
            // removes each subscription.
            EventHandler.UnregisterEvent(this.transform.root.gameObject, "OnItemUse", OnItemUse);
            EventHandler.UnregisterEvent(this.transform.root.gameObject, "OnItemStopUse", OnItemStopUse);
            EventHandler.UnregisterEvent(this.transform.root.gameObject, "OnItemReload", OnItemReload);

        }

        private void OnItemUse()
        {

            // For a looping fire sound, the first use starts the instance and later use events do
            // nothing until stop-use. For a one-shot fire sound, every use event plays a new shot,
            // so three use events give three shots.
            if (!this.m_inUse && !fireSound.oneShot)
            {
                this.m_inUse = true;
                fireSound.Play(this.m_transform, this.m_rigidBody);
            }
            else
            {
                if (fireSound.oneShot)
                {
                    fireSound.PlayOnShot(this.m_transform);
                }
            }
        }

        private void OnItemStopUse()
        {
            // m_inUse is set only on the looping path, so with a one-shot fire sound the stop
            // sound never plays here.
            if (this.m_inUse)
            {
                fireStopSound.PlayOnShot(this.m_transform);
            }

            if (!fireSound.oneShot)
            {
                fireSound.Stop();
            }

            // Cleared in every case so the next use event starts the loop again.
            this.m_inUse = false;
        }

        private void OnItemReload()
        {

            // Reload uses the same oneShot switch; on the looping path, a new reload replaces any
            // reload instance still playing.
            if (!reloadSound.oneShot)
            {
                reloadSound.Play(this.m_transform, this.m_rigidBody);
            }
            else
            {
                reloadSound.PlayOnShot(this.m_transform);
            }

        }


    }
}
