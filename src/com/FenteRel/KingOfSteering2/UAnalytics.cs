/*
 * Implements IAnalytics by sending every logged event to Unity Analytics as a custom event. The
 * two initialization methods are empty, so events can be logged without calling either of them
 * first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace com.FenteRel.KingOfSteering2
{
    public class UAnalytics : IAnalytics
    {
        private void InitializeFirebase()
        {
        }



        public void InitializeAnalytics()
        {
        }
        public void LogEvent(string eventName, Dictionary<string, object> eventData)
        {
            Analytics.CustomEvent(eventName, eventData);
        }

        public void LogEvent(string eventName)
        {
            Analytics.CustomEvent(eventName);

        }

        public void LogEvent(string eventName, string value)
        {
            // The single value is stored under the event name itself. For example, LogEvent("win",
            // "3") sends event "win" with the data {"win": "3"}.
            LogEvent(eventName, new Dictionary<string, object>() { { eventName, value } });
        }
    }
}
