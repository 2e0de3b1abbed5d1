/*
 * The time span a statistic covers: all time, weekly or daily.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum StatisticsDuration
    {
        AllTime, Weekly, Daily
    }
}
