/*
 * Holds the game settings fields as received. The field set matches SecureGameSettings name for
 * name.
 */
using System.Collections.Generic;

namespace com.FenteRel.KingOfSteering2
{
    // Title data "Game_Data" as sent by the server.
    public class GameSettings
    {
        public bool isPollfishEnabled;
        public int carCollectionLimit;
        public int currentIAPVersion;
        public int giftCoinsPerPlayer;
        public int dailyCoinsForGifts;
        public int forceUpdateVersion;
        public int MaxRoomPlayers;
        public int TafgerMaxRoomPlayers;
        public int ATMMoney;
        public string PhotonRegion;
        /// <summary>
        /// Starts as an empty dictionary, so a payload without bonus data leaves no null here.
        /// </summary>
        public Dictionary<string, SecureIAPBonus> IAPBonusData = new Dictionary<string, SecureIAPBonus>();
    }
}
