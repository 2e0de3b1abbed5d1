/*
 * Holds inspector values for engine sound parameters; Start, Update and ChangeGear have empty
 * bodies, so at runtime it only stores these fields.
 */
using UnityEngine;
using UnityEngine.UI;


namespace com.FenteRel.Test
{
    public class SoundTest : MonoBehaviour
    {
        public float rpmVal = 1000;
        public string EngineEvent;
        public string GearShiftEvent;
        public Slider rpmSlider;
        public float smoothRpm;
        public float superSmoothRpm;
        public float load;
        private bool changeGearSoundChangd;

        void Start()
        {
        }

        void Update()
        {
        }

        public void ChangeGear()
        {
           
        }
    }
}
