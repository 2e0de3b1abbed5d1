/*
 * Holds an Animator reference set in the inspector.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2 {
    public class PoliceCheckPoint : MonoBehaviour {
        public Animator playerAnimator;
    }
}
