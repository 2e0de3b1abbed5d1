// Stand-in for the Unimgpicker plug-in: Show logs and, on a later frame, completes with the path a test supplied (or the setting GAME_PICKED_IMAGE), else fails as a dismissed picker does.
using UnityEngine;

namespace Kakera
{
    public class Unimgpicker : MonoBehaviour
    {
        public delegate void ImageDelegate(string path);
        public delegate void ErrorDelegate(string message);

        /// <summary>Test hook: the image file the user picks next; only tests set it.</summary>
        public static string TestPickedPath;

        public event ImageDelegate Completed;
        public event ErrorDelegate Failed;

        public void Show(string title, string outputFileName, int maxSize)
        {
            Debug.Log("Image picker: " + title);
            string path = TestPickedPath ?? System.Environment.GetEnvironmentVariable("GAME_PICKED_IMAGE");
            EngineHost.Later(() =>
            {
                if (string.IsNullOrEmpty(path)) Failed?.Invoke("Picker was closed");
                else Completed?.Invoke(path);
            });
        }
    }
}
