/*
 * Sets Unity's global target frame rate from an inspector value when the component awakes.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class FPSContoller : MonoBehaviour
    {
        public int targetFPS = 30;
        
        void Awake()
        {
            Application.targetFrameRate = targetFPS;
        }
        
    }
}
