/*
 * Forwards gameplay analytics events to an IAnalytics backend through one scene-wide instance.
 * Awake publishes the instance and creates the UAnalytics backend, Start initializes it, and every
 * method after that hands an event name, with optional data, to that same backend. The three
 * general LogEvent overloads also echo the name to the Unity console when IsLog is on. The helpers
 * for places, purchases and city building each build their own one-entry dictionary and do not
 * echo.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;



namespace com.FenteRel.KingOfSteering2
{
    public class AnalyticsManager : MonoBehaviour
    {
        /// <summary>
        /// Set on every Awake, so if two managers exist, callers reach the one whose Awake ran
        /// last.
        /// </summary>
        public static AnalyticsManager Instance;
        public bool IsLog;
        public IAnalytics analytics;

        private void Awake()
        {
            Instance = this;
            // The analytics backend is created here, so a LogEvent call from another Awake or
            // Start that runs before this Start already finds it.
            analytics = new UAnalytics();
        }
        void Start()
        {
            // Runs after every Awake in the scene has finished, so the backend always exists here;
            // events sent from another Awake reach it before InitializeAnalytics has been called.
            analytics.InitializeAnalytics();
            
        }

       

        public void LogEvent(string eventName, Dictionary<string,object> eventData)
        {
            analytics.LogEvent(eventName, eventData);
            // The console echo comes after the send and shows only the event name, not its data.
            Log("EventName : "+ eventName);
        }
        public void LogEvent(string eventName)
        {
            analytics.LogEvent(eventName);
            Log("EventName : " + eventName);
        }
       
        public void LogEvent(string eventName, string value)
        {
            analytics.LogEvent(eventName,value);
            Log("EventName : " + eventName);

        }
        public void LogHangOutEvent(string pos)
        {
            analytics.LogEvent("HangOut",new Dictionary<string, object>() {
                { "Pose" , pos  }
            });
        }
        public void LogMosqueEnter()
        {
            // Entry events stamp the current UTC time, while the matching Out events carry a float
            // the caller measured, so stay time is worked out by the caller and not here.
            analytics.LogEvent("EnterMosque", new Dictionary<string, object>() { 
                { "EnterTime" , System.DateTime.UtcNow}
            });
        }
        public void LogTotalMosqueTime(float toalTime)
        {
            analytics.LogEvent("OutFromMosque", new Dictionary<string, object>() {
                { "TotalStayTime" , toalTime}
            });
        }

        public void LogShopEnter()
        {
            analytics.LogEvent("EnterInShop",new Dictionary<string, object>() {
                { "EnterTime" , System.DateTime.UtcNow}
            });
        }
        
        public void LogTotalShopTime(float toalTime)
        {
            analytics.LogEvent("OutFromShop", new Dictionary<string, object>() {
                { "TotalStayTime" , toalTime}
            });
        }
        public void LogGardenEnter()
        {
            analytics.LogEvent("EnterInGarden", new Dictionary<string, object>() {
                { "EnterTime" , System.DateTime.UtcNow}
            });
        }
        public void LogTotalGardenTime(float toalTime)
        {
            analytics.LogEvent("OutFromGarden", new Dictionary<string, object>() {
                { "TotalStayTime" , toalTime}
            });
        }

        public void LogOnPurchaseItemFromShop(string itemName)
        {
            analytics.LogEvent("ShopItem", new Dictionary<string, object>() {
                { "ItemName" , itemName}
            });
        }
        public void LogOnGoToCityBuilder()
        {
            analytics.LogEvent("VisitCityBuilder", new Dictionary<string, object>() {
                { "Time" , System.DateTime.UtcNow}
            });
        }
        public void LogPlacedBuildingName(string buildingName)
        {
            analytics.LogEvent("PlaceBuilding", new Dictionary<string, object>() {
                { "BuildingName" , buildingName}
            });
        }
       
        /// <summary>
        /// Gate for console output; only the three LogEvent overloads call it.
        /// </summary>
        void Log(string message)
        {
            if (IsLog)
            {
                Debug.Log(message);
            }
        }
        
    }
}
