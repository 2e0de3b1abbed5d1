// Stand-in for the Pollfish SDK: after init a survey is received on a later frame; showing it opens, completes and closes it on later frames.
using System;
using UnityEngine;

public static class Pollfish
{
    public static event Action<string> surveyCompletedEvent, surveyReceivedEvent;
    public static event Action surveyOpenedEvent, surveyClosedEvent, surveyNotAvailableEvent, userNotEligibleEvent, userRejectedSurveyEvent;

    const string Survey = "False,0";
    static bool present, visible;

    public static void SetEventObjectPollfish(string objectName) { }

    /// <summary>
    /// Every argument is ignored here, while the Pollfish SDK uses them for its API key and the
    /// placement of its indicator.
    /// </summary>
    public static void PollfishInitFunction(int position, int padding, string apiKey, bool debugMode, bool customMode)
    {
        Debug.Log("Pollfish init");
        present = false;
        EngineHost.Later(() => { present = true; surveyReceivedEvent?.Invoke(Survey); });
    }

    public static bool IsPollfishPresent() => present;
    public static void HidePollfish() => visible = false;

    public static void ShowPollfish()
    {
        if (!present || visible) return;
        visible = true;
        Debug.Log("Pollfish survey shown");
        EngineHost.Later(() =>
        {
            surveyOpenedEvent?.Invoke();
            EngineHost.Later(() =>
            {
                present = visible = false;
                surveyCompletedEvent?.Invoke(Survey);
                surveyClosedEvent?.Invoke();
            });
        });
    }
}
