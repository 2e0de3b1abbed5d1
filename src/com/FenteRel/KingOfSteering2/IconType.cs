/*
 * Icon choices: a default icon plus camera, fuel and coin icons.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum IconType
    {
        Default, CameraIcon, FuelIcon, CoinIcon
    }
}
