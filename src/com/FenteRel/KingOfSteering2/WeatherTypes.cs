/*
 * Weather and time-of-day presets: sunny, evening, night and rainy.
 */
namespace com.FenteRel.KingOfSteering2
{
    public enum WeatherTypes
    {
        Sunny, Evening, Night, Rainy
    }
}
