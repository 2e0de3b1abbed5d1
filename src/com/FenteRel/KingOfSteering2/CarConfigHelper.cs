using ObjectData;
using System.Collections.Generic;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;


namespace com.FenteRel.KingOfSteering2
{
    public class CarConfigHelper : ScriptableObject
    {
    }


    /// <summary>
    /// Holds per-car pose lists. carId ties an asset to one car.
    /// </summary>
    [CreateAssetMenu(fileName = "CharacterPoseHelper", menuName = "KOS2/CarConfigHelper/CharacterPoseHelper", order = 1)]
    public class CharacterPoseHelper : CarConfigHelper
    {
        public int carId;

        /// <summary>
        /// Hangout slot poses are listed in slot order.
        /// </summary>
        public List<CharacterPose> hangoutSlotsPose = new List<CharacterPose>();
        /// <summary>
        /// This is to be used when we use ik foot placement it contains the same characterpose but different values.
        /// few thing will be the same like arm position that wont need any change but where the character is touching the ground or his feet are placed , the player y position needs to change.
        /// </summary>
        public List<CharacterPose> hangoutSlotsPoseUnityIK = new List<CharacterPose>();

    }
}
