using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// Wraps Unity Ads, showing either the default zone or a zone chosen from the car ID.
    /// </summary>
    public class UnityAdManager : MonoBehaviour
    {

        public static UnityAdManager instance;

        /// <summary>
        /// Filled in the Inspector; GetZoneIdByCarId needs at least one entry.
        /// </summary>
        public List<string> zoneIDList = new List<string>();

        void Awake()
        {
            instance = this;
            InitAd();
        }

        void InitAd()
        {
            // The second argument false is Unity Ads' test-mode flag.
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        }

        /// <summary>
        /// Check Ad is ready to show in default zone
        /// </summary>
        /// <returns>Is Able to show Video That type With That Id</returns>
        public bool IsVideoAdAvailabe()
        {
            return Advertisement.IsReady("defaultZone");
        }

        /// <summary>
        /// Check Ad is ready to show in zone
        /// </summary>
        /// <param name="carId">car id you want to check</param>
        /// <returns>Is Ad is Ready for Specific Car</returns>
        public bool IsVideoAdAvailabeForWatchAndDrive(int carId)
        {
            Debug.Log("Check Unity Ad for car ID : " + carId + " - Zone : " + GetZoneIdByCarId(carId));
            return Advertisement.IsReady(GetZoneIdByCarId(carId));
        }

        /// <summary>
        /// Show Ad in default zone
        /// </summary>
        public void ShowVideoAd()
        {
            // Both show paths share HandleShowResult, so AdManager cannot tell which zone
            // finished.
            var options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };

            Advertisement.Show("defaultZone", options);
        }

        /// <summary>
        /// Show ad in zone
        /// </summary>
        ///  /// <param name="carId">car id you want to check</param>
        public void ShowVideoAdForWatchAndDrive(int carId)
        {
            var options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };
            Debug.Log("Show Unity Ad for car ID : " + carId + " - Zone : " + GetZoneIdByCarId(carId));
            Advertisement.Show(GetZoneIdByCarId(carId), options);
        }

        //Unity get zone id by car id
        string GetZoneIdByCarId(int carId)
        {
            // Cars are grouped three per zone after an offset of 3, e.g. car 5 gives (5-3)/3 = 0,
            // car 9 gives 2, car 1 gives -2/3 = 0 by integer division toward zero.
            int tmpCarId = carId - 3; 
            // Clamping maps any car past the last group to the last zone; an empty list still
            // gives index 0 and throws on the lookup.
            int currentZoneId = Mathf.Clamp(tmpCarId / 3,0, zoneIDList.Count - 1);//set minimum zone id to 0 and maximum zone id to zone id list last index
            Debug.Log("Zone Index : " + currentZoneId);
            return zoneIDList[currentZoneId];
        }

        /// <summary>
        /// Only Finished counts as watched; skipped and failed both go to OnAdFailed.
        /// </summary>
        void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    AdManager.Instance.OnVideoClosed();
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    AdManager.Instance.OnAdFailed();
                    break;
                case ShowResult.Failed:
                    Debug.Log("The ad failed to be shown.");
                    AdManager.Instance.OnAdFailed();
                    break;
            }
        }
    }
}
