// Stand-in for Unity's device services: a 1080 by 1920 screen, this machine's memory, a device id kept in the data folder, quality levels as state, Android calls and gizmos logged or ignored.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public static class SystemInfo
    {
        /// <summary>A GUID made on the first start and kept in the file device-id of the data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "device-id");
                if (File.Exists(path)) return File.ReadAllText(path).Trim();
                var id = Guid.NewGuid().ToString("N");
                File.WriteAllText(path, id);
                return id;
            }
        }
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; Debug.Log("Quality level " + index); }
    }

    /// <summary>No Java here: each call is logged and answers the type's default.</summary>
    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; Debug.Log("AndroidJavaObject " + className); }
        // A device with nothing installed: objects answer with further objects, counts and values are empty.
        T Answer<T>(string what, string member) { Debug.Log("AndroidJava " + what + " " + className + "." + member); return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : default; }
        public T Call<T>(string methodName, params object[] args) => Answer<T>("Call", methodName);
        public T Get<T>(string fieldName) => Answer<T>("Get", fieldName);
        public T GetStatic<T>(string fieldName) => Answer<T>("GetStatic", fieldName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>Gizmos are drawn only in the editor's scene view: nothing to draw here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
