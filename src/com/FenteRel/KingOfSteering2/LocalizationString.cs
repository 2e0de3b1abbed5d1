/*
 * Declares no members, so its only value without a cast is the default 0.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum LocalizationString
    {
    }
}
