/*
 * Groups string keys, lobby and setting codes, and a distance threshold that are shared across the
 * game.
 */
namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// Because these are const, their values are compiled into every assembly that reads them.
    /// </summary>
    public class GlobalConstants
    {
        public const string HashKey = "YOUR_HASH_KEY";
        public const string CarConfigDataKey = "CarConfigData";
        public const string PlayerDataKey = "PlayerData";
        public const string TimeUpdateStatusKey = "TimeUpdateStatus";
        public const float CarFoundRequiredDistance = 120f;
        public const string ENVIRONMENT = "C0";
        public const string WEATHER = "C1";
        
        public const string LOBBYNAME = "KOSLobby";
    }
}
