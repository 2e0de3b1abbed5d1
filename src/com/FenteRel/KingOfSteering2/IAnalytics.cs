/*
 * The contract for an analytics backend: one init call, then events logged by name, with an
 * optional string value or keyed data.
 */
using System.Collections.Generic;

namespace com.FenteRel.KingOfSteering2
{
    public interface IAnalytics
    {
        void InitializeAnalytics();
        void LogEvent(string eventName, Dictionary<string, object> eventData);
        void LogEvent(string eventName);
        void LogEvent(string eventName, string value);
    }
}
