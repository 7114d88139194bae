// Stand-in for UnityEngine.Input (Unity engine, not rebuilt): no device; touches and keys are what a test puts in.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        F = 102,
        P = 112
    }

    public static class Input
    {
        /// <summary>Touches for the current frame, set by a test.</summary>
        public static readonly List<Touch> Touches = new List<Touch>();

        /// <summary>Keys released this frame, set by a test.</summary>
        public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return Touches.Count; } }

        public static Touch GetTouch(int index) { return Touches[index]; }
        public static bool GetKeyUp(KeyCode key) { return KeysUp.Contains(key); }
    }
}
