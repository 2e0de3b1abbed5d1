// Stand-in for the UniClipboard plug-in: the clipboard is a string kept in memory; setting it is logged.
using UnityEngine;

public static class UniClipboard
{
    static string text = "";

    public static void SetText(string value) { text = value ?? ""; Debug.Log("Clipboard: " + text); }
    public static string GetText() => text;
}
