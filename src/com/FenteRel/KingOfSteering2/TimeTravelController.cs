/*
 * Publishes the component as a static instance in Awake and holds the car's AnimationControl for
 * other code to reach.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class TimeTravelController : MonoBehaviour
    {
        public static TimeTravelController instance;

        public AnimationControl carAnimControl;

        void Awake()
        {
            instance = this;
        }
    }
}
