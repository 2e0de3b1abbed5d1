/*
 * One car's entry in CarListContainer: its resource name and its unlock settings.
 */
namespace com.FenteRel.KingOfSteering2
{
    [System.Serializable]
    public class CarsContainer
    {
        public string carName;
        public int adCountToPlay;
        public int useCountOfSurveyUnlockedCar;
        public bool hasSocialSharing;
    }
}
