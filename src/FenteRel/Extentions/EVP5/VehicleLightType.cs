/*
 * Kinds of vehicle light: head, brake, reverse and indicator.
 */
namespace FenteRel.Extentions.EVP5
{
    public enum VehicleLightType
    {
        HeadLight, BrakeLight, ReverseLight, Indicator
    }
}
