/*
 * The two tiers a car can belong to.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum CarLevel
    {
        Normal, Exclusive
    }
}
