/*
 * Kinds of player profile, with None meaning no profile.
 */
namespace FenteRel.KOS.Profiles
{
    public enum ProfileType
    {
        None, Guest, GameService, GameCenter, Editor
    }
}
