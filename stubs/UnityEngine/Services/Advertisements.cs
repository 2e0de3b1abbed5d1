// Stand-in for Unity Ads: every placement is always ready; Show reports Finished to the ShowOptions callback on a later frame.
using System;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// IsReady and Show ignore isInitialized, so the callback gets Finished even if Initialize
    /// never ran.
    /// </summary>
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
        public string gamerSid { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool testMode { get; private set; }
        public static string gameId { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
            isInitialized = true;
            Debug.Log("Unity Ads initialized: " + gameId);
        }

        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;
        public static void Show(ShowOptions options) => Show(null, options);
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Unity Ads shown: " + (placementId ?? "default"));
            EngineHost.Later(() => options?.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}
