// Stand-in for the Unity engine (UnityEngine): an input device that reports nothing pressed and no touch.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Space = 32, A = 97, D = 100, E = 101, I = 105, Q = 113, S = 115, W = 119, LeftShift = 304
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static Touch GetTouch(int index) { return new Touch(); }
        public static int touchCount { get { return 0; } }
    }

    // A handheld device's vibrator: the stand-in has none, so a vibration does nothing.
    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }
}
