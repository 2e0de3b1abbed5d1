/*
 * On Awake, moves standPositioner to a seat hip pose. The driver side copies seatHipPositioner;
 * other sides copy the first hangout slot's hip positioner.
 */
using UnityEngine;
using TorveVel.Templates.CarConfigurations;
namespace com.FenteRel.KingOfSteering2 {

    public class CarTriggerProperties : MonoBehaviour
    {
        public CarPropertyAssigner thisCarProperties;
        public Transform standPositioner;
        public bool isDriverSide;

        private void Awake()
        {
            if (isDriverSide)
            {
                standPositioner.position = thisCarProperties.seatHipPositioner.position;
                standPositioner.rotation = thisCarProperties.seatHipPositioner.rotation;
            }
            else
            {
                // thisCarProperties and standPositioner must be set, and hangoutSlots needs at
                // least one entry.
                standPositioner.position = thisCarProperties.hangoutSlots[0].hipPositioner.position;
                standPositioner.rotation = thisCarProperties.hangoutSlots[0].hipPositioner.rotation;
            }
        }
    }
}
