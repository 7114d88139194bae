// Stand-in for UnityEngine.Input (Unity engine, not rebuilt): no device; touches and keys are what a test puts in.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1 = 324
    }

    public static class Input
    {
        /// <summary>Touches for the current frame, set by a test.</summary>
        public static readonly List<Touch> Touches = new List<Touch>();

        /// <summary>Keys released this frame, set by a test.</summary>
        public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();

        /// <summary>Keys pressed this frame, set by a test.</summary>
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        /// <summary>Keys held, set by a test.</summary>
        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return Touches.Count; } }
        public static bool touchSupported { get { return true; } }
        public static bool anyKey { get { return KeysHeld.Count > 0; } }

        public static Touch GetTouch(int index) { return Touches[index]; }
        public static bool GetKeyUp(KeyCode key) { return KeysUp.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return KeysHeld.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
