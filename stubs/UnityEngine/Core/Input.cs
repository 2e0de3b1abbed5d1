// Stand-in for Unity's Input: keys, axes, buttons, mouse and touches are state that the player's typed commands set.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, int> pressedAt = new Dictionary<string, int>(), releasedAt = new Dictionary<string, int>();
        static readonly HashSet<string> held = new HashSet<string>();
        static List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Touch[] touches => touchList.ToArray();
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];

        /// <summary>Sets a key, button or mouse button (stand-in only): down now, up on release; Down/Up read true for the frame that follows.</summary>
        public static void SetButton(string name, bool down)
        {
            if (down == held.Contains(name)) return;
            if (down) { held.Add(name); pressedAt[name] = Time.frameCount + 1; }
            else { held.Remove(name); releasedAt[name] = Time.frameCount + 1; }
        }
        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>Sets the touches (stand-in only): a moved finger's delta is from its last position; the mouse follows the first finger.</summary>
        public static void SetTouches(params Touch[] value)
        {
            touchList = value.Select(t => { foreach (var o in touchList) if (o.fingerId == t.fingerId && t.phase == TouchPhase.Moved) t.deltaPosition = t.position - o.position; return t; }).ToList();
            if (value.Length > 0) mousePosition = value[0].position;
        }
        internal static void Reset() { axes.Clear(); held.Clear(); pressedAt.Clear(); releasedAt.Clear(); touchList.Clear(); mousePosition = acceleration = Vector3.zero; }

        static bool At(Dictionary<string, int> d, string name) => d.TryGetValue(name, out var f) && f == Time.frameCount;
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => At(pressedAt, key.ToString());
        public static bool GetKeyUp(KeyCode key) => At(releasedAt, key.ToString());
        /// <summary>
        /// Names are matched exactly as given, and the KeyCode overloads use the enum name, so
        /// GetKey("space") and GetKey(KeyCode.Space) read different entries, unlike Unity, which
        /// maps both to the same key.
        /// </summary>
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(string name) => At(pressedAt, name);
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => At(pressedAt, name);
        public static bool GetButtonUp(string name) => At(releasedAt, name);
        public static bool GetMouseButton(int button) => held.Contains("Mouse" + button);
        public static bool GetMouseButtonDown(int button) => At(pressedAt, "Mouse" + button);
        public static bool GetMouseButtonUp(int button) => At(releasedAt, "Mouse" + button);
        /// <summary>
        /// An axis that was never set reads 0 here, unlike Unity, which throws for an axis not set
        /// up in the Input Manager; the value is also returned as set, with no smoothing.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static float GetAxisRaw(string name) => (float)System.Math.Round(GetAxis(name));
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadDivide = 267, KeypadMultiply = 268, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }
}
