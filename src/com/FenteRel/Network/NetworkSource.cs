/*
 * Networking libraries a source can be: UNet, PUN or SFS2X.
 */
namespace com.FenteRel.Network
{
    public enum NetworkSource
    {
        UNet, PUN, SFS2X
    }
}
