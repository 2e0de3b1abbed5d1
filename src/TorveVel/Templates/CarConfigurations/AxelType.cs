/*
 * Axle choices; VPBurnoutManager treats every value except Front as rear.
 */
namespace TorveVel.Templates.CarConfigurations
{
    public enum AxelType
    {
        Front, Rear, All, Extra
    }
}
