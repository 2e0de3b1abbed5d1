/*
 * Poses a character's hip, hands and feet on a car and spreads one camera offset over many cars.
 * SetHandOut copies the world position and rotation of each positioner in selectedCar's first
 * hangout slot onto the matching limb object. That requires selectedCar to be set and to have at
 * least one slot. SetCamaraRig, run from the context menu, gives every car in AllJohnCars a
 * hangout camera at distance's local position.
 */
using Classic;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using TorveVel.Templates.CarConfigurations;
using TorveVel.Templates.Game;
using UnityEngine;

public partial class HangOutSetScript : MonoBehaviour
{
    public CarPropertyAssigner CAR;
    public List<CarPropertyAssigner> AllCars;
    public List<CarPropertyAssigner> AllCars1;
    public List<CarPropertyAssigner> AllJohnCars;
    public CarPropertyAssigner selectedCar;
    public int carIndex;
    public string indexName;
    public GameObject johnHip, johnLeftHand, johnRightHand, johnLeftLeg, johnRightLeg;
    public GameObject distance;
    public void SetHandOut()
    {
        // Only slot 0 is used, and world space is copied, so the limbs' own parents do not change
        // the result.
        johnHip.transform.position = selectedCar.hangoutSlots[0].hipPositioner.position;
        johnHip.transform.rotation = selectedCar.hangoutSlots[0].hipPositioner.rotation;
        johnLeftHand.transform.position = selectedCar.hangoutSlots[0].leftHandPositioner.position;
        johnLeftHand.transform.rotation = selectedCar.hangoutSlots[0].leftHandPositioner.rotation;
        johnRightHand.transform.position = selectedCar.hangoutSlots[0].rightHandPositioner.position;
        johnRightHand.transform.rotation = selectedCar.hangoutSlots[0].rightHandPositioner.rotation;
        johnLeftLeg.transform.position = selectedCar.hangoutSlots[0].leftFeetPositioner.position;
        johnLeftLeg.transform.rotation = selectedCar.hangoutSlots[0].leftFeetPositioner.rotation;
        johnRightLeg.transform.position = selectedCar.hangoutSlots[0].rightFeetPositioner.position;
        johnRightLeg.transform.rotation = selectedCar.hangoutSlots[0].rightFeetPositioner.rotation;
    }
    [ContextMenu("SetCamaraRig")]
    public void SetCamaraRig()
    {

        for (int i = 0; i < AllJohnCars.Count; i++)
        {
            // A local position is copied, so each camera gets the same offset from its own parent
            // rather than the same world point.
            AllJohnCars[i].hangOutCamera.transform.localPosition = distance.transform.localPosition;
        }

    }

}
