using UnityEngine;

/// <summary>
/// Scene UI helper reached through Instance; reports the screen height in pixels.
/// </summary>
public class UIStyle : MonoBehaviour
{
    public static UIStyle Instance;

    void Awake()
    {
        Instance = this;
    }

    public float GetDeviceHeight()
    {
        return Screen.height;
    }
}
