/*
 * One car's rim and tyre ids, plus front and rear axle settings.
 */
namespace com.FenteRel.KingOfSteering2
{
    public class WheelConfigData
    {
        public int R_Id;
        public int T_Id;
        public WheelAxleData F_Axle;
        public WheelAxleData R_Axle;
    }
}
