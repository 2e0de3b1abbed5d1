/*
 * Holds a static reference to the most recently awakened instance, cleared again in OnDestroy;
 * ActiveCarInput has an empty body, so calling it changes nothing.
 */
using UnityEngine;
using com.FenteRel.VehicleInput;
using com.FenteRel.KingOfSteering2;
using com.FenteRel.KingOfSteering2.CityBuilder;
namespace NewNamespaceHere
{
    public class InputManager : MonoBehaviour
    {
        public static InputManager instance;

        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {
           
        }
        private void OnDestroy()
        {
            instance = null; 
        }

        public void ActiveCarInput(bool active)
        {
        }

        
    }
}
