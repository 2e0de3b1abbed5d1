/*
 * Drive layouts: all-wheel, front-wheel or rear-wheel drive.
 */
namespace VPP.Extension
{
    public enum CustomizeDriveLine
    {
        AWD, FWD, RWD
    }
}
