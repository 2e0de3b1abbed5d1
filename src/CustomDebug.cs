/*
 * Forwards a message to Unity's console as a log or an error, but only in development builds; in
 * release builds both calls do nothing.
 */
using UnityEngine;

public class CustomDebug
{
    const bool ForceLoging = false;

    public static void Log(object obj)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log(obj);
        }
    }

    public static void LogError(object obj)
    {
        if (Debug.isDebugBuild)
        {
            Debug.LogError(obj);
        }
    }
}
