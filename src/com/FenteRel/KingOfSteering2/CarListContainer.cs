/*
 * An editor-made asset that holds the car list, looked up by list index. It loads a car's prefab
 * for a chosen variant and reads unlock settings from that car's CarsContainer entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    // The game's cars in garage order. A car's prefab is Resources/<carName>; its network, garage
    // and dummy versions are Resources/<CarType>/<carName>.
    [CreateAssetMenu(menuName = "Car List Container")]
    public class CarListContainer : ScriptableObject
    {
        public List<CarsContainer> carList = new List<CarsContainer>();
        public Material discBrakeMaterial;

        public GameObject GetCarByCarIndexInContainer(int index, CarType carType = CarType.Local)
        {
            string carName = carList[index].carName;
            // Example: with CarType.Garage the path is "Garage/" followed by carName. An index
            // outside the list throws before any load.
            return Resources.Load<GameObject>(carType == CarType.Local ? carName : carType + "/" + carName);
        }

        public bool IsCarUnlockedByservey(int index)
        {
            // Any count above zero means yes. Zero or a negative count means no.
            return carList[index].useCountOfSurveyUnlockedCar > 0;
        }

        public bool IsCarHasSocialSharing(int index)
        {
            return carList[index].hasSocialSharing;
        }

        public bool IsCarHasWatchVideoAd(int index)
        {
            return carList[index].adCountToPlay > 0;
        }
    }
}
