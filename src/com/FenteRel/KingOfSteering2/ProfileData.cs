/*
 * Holds plain data for a driving game's player profile, car gallery, social links and gold gifts.
 * PlayerData is the only type with behaviour: InitDefaultData resets its settings, loads the
 * default drift customizations from a Resources asset, and zeroes play counters for four levels
 * and four weather types.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using VPP.Common;
using VPP.Common.Directable;
using VPP.Common.Directable.Driftmode;
using VPP.Drift;
using VPP.Extension;
using VPP.Vehicle;
using Wheel;
using Random = System.Random;

namespace com.FenteRel.KingOfSteering2 {
    public class ProfileData {
        /// <summary>
        /// Each field starts with a default, so a new profile already names a car, a level and a
        /// weather.
        /// </summary>
        public string FCarId = "Kia Optima";
        public GameLevelScene FLevel = GameLevelScene.Highway;
        public WeatherTypes FWeather = WeatherTypes.Night;
        public ulong PDuration = 0;
        public ulong goldGift = 0;
        public string unlockedCar;
    }

    public class CarGalleryData {
        /// <summary>
        /// Maps a string key to the CarConfig stored under it.
        /// </summary>
        public Dictionary<string, CarConfig> carCollectionList = new();
    }


    public class PlayerData {
        public float MusicVol = 1;
        public float SFXVol = 1;
        public DriftCustomizationsContainer DriftCustomizationsContainer;
        public List<int> SocialUnlockedCarId = new();
        public int characterUpgradeIndex;
        public int PlayerClothID = 8;
        public Dictionary<GameLevelScene, uint> gameLevelPlayCount = new();
        public Dictionary<WeatherTypes, uint> weatherPlayCount = new();


        /// <summary>
        /// Overwrites the volumes, cloth id and social unlock list, but leaves
        /// characterUpgradeIndex and any counter keys not listed here unchanged.
        /// </summary>
        public void InitDefaultData() {
            MusicVol = 1;
            SFXVol = 1;
            SocialUnlockedCarId = new List<int>();
            PlayerClothID = 8;
            // Replaces any existing container with the driftConfig of the asset at this Resources
            // path.
            DriftCustomizationsContainer = Resources.Load<DrifDefaulttCustomization>("DriftModes/DriftCustomizations")
                .driftConfig;
            // Indexer assignment adds the key or overwrites it, so calling this again on filled
            // dictionaries resets the counts to 0 rather than throwing as Add would.
            gameLevelPlayCount[GameLevelScene.City] = 0;
            gameLevelPlayCount[GameLevelScene.Highway] = 0;
            gameLevelPlayCount[GameLevelScene.Main] = 0;
            gameLevelPlayCount[GameLevelScene.Tafger] = 0;

            weatherPlayCount[WeatherTypes.Evening] = 0;
            weatherPlayCount[WeatherTypes.Night] = 0;
            weatherPlayCount[WeatherTypes.Rainy] = 0;
            weatherPlayCount[WeatherTypes.Sunny] = 0;
        }
    }


    public class CarCollection {
        public string carTextureUrl;
        public string carDataJson;
    }

    public class UserLike {
        public string PId;
        public string PName;
    }

    public class GoldGift {
        public string PId;
        public string userName;

        public int goldCount;
    }

    public class DailyGoldGiftState {
        public int remainingGoldGift;

        public DateTime lastUpdatedDate;
    }


    public class PlayerFreind {
        public string playerId;
        public string playerName;
        public string avtarUrl;
        public List<string> Tags = new();
        public FriendStatus status;
    }
}
