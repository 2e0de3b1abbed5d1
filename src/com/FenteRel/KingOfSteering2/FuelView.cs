/*
 * Shows a car's fuel level on a UI slider each frame as currentFuel divided by fuelCapacity, so
 * the slider should span 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace com.FenteRel.KingOfSteering2
{
    public class FuelView : MonoBehaviour
    {
        public FuelController fuelController;
        public Slider fuelSlider;

        private void Start()
        {
        }

        private void Update()
        {
            fuelSlider.value = fuelController.currentFuel / fuelController.fuelCapacity;
        }
    }
}
