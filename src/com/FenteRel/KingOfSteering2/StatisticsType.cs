/*
 * The tracked statistics: likes and play duration.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum StatisticsType
    {
        Likes, PlayDuration
    }
}
