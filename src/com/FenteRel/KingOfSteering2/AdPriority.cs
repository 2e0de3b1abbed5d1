namespace com.FenteRel.KingOfSteering2
{
    // Ad settings of one placement (title data "Ad_Settings"): the lower number is tried first.
    public class AdPriority
    {
        public int AccessPriority;
        public int Unity;
        public int ChartBoost;
        public int AdMob;
    }
}
