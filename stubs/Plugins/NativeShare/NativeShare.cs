// Stand-in for the NativeShare plug-in: logs what would go to the system's share sheet.
using UnityEngine;

public static class NativeShare
{
    public static void Share(string filePath, bool isImage, string authority) =>
        Debug.Log("NativeShare: " + (isImage ? "image " : "file ") + filePath);
}
