// Stand-in for Unity's Input and Standard Assets' CrossPlatformInputManager: touches, device tilt,
// keys and virtual axes, all fed by the host through EngineHost; no virtual button is pressed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, C = 99, LeftShift = 304 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Vector3 acceleration { get; internal set; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        internal static void Reset()
        {
            touchList = new Touch[0];
            keys.Clear(); axes.Clear();
            acceleration = Vector3.zero;
        }
    }

    public static partial class EngineHost
    {
        /// <summary>The touches the next frames see, until changed.</summary>
        public static void SetTouches(params Touch[] touches) { Input.touchList = touches; }
        /// <summary>The accelerometer reading, in g.</summary>
        public static void Tilt(Vector3 acceleration) { Input.acceleration = acceleration; }
        public static void SetKey(KeyCode key, bool down) { if (down) Input.keys.Add(key); else Input.keys.Remove(key); }
        /// <summary>A virtual axis such as the on-screen joystick's "Horizontal" and "Vertical".</summary>
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name) { return UnityEngine.Input.axes.TryGetValue(name, out float v) ? v : 0f; }
        public static bool GetButtonDown(string name) { return false; }
    }
}
