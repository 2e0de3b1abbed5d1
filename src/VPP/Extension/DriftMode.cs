/*
 * Driving setups, from arab drift through to a customized one.
 */
namespace VPP.Extension
{
    public enum DriftMode
    {
        ArabDrift, Sports, Offroad, Burnout, Drift, Customized
    }
}
