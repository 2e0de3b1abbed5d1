/*
 * Which wheels on an axle a setting targets: both, left or right.
 */
namespace TorveVel.Templates.CarConfigurations
{
    public enum TargetWheel
    {
        Both, Left, Right
    }
}
