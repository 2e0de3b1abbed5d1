/*
 * Serializable pair of floats holding a minimum and a maximum.
 */
namespace FenteRel.VehicleCamera
{
    [System.Serializable]
    public struct RangedFloat
    {
        public float minValue;
        public float maxValue;
    }
}
