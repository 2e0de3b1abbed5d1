/*
 * One axle's wheel settings in the older car data layout.
 */
namespace com.FenteRel.KingOfSteering2
{
    public class OldAxle
    {
        public float SuspensionDistance;
        public float RimSize;
        public float TyreDiameter;
        public float WheelWidth;
        public float WheelAlignment;
    }
}
