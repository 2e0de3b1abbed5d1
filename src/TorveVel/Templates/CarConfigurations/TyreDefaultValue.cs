/*
 * Serializable default wheel settings: alignment, width, tyre diameter, rim size and suspension
 * target.
 */
namespace TorveVel.Templates.CarConfigurations
{
    [System.Serializable]
    public class TyreDefaultValue
    {
        public float wheelAlignment;
        public float wheelWidth;
        public float tyreDiameter;
        public float rimSize;
        public float suspensionTargetValue;
    }
}
