// Stand-in for Unity 4's UnityEngine.Input and KeyCode (the engine is not available here): no
// keyboard or touch screen; Input.SimulateKeyDown presses a key for the next Engine.Step and
// releases it on the frame after (GetKeyUp). The mouse buttons are KeyCode.Mouse0..Mouse2.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only a subset of Unity's KeyCode members is defined here, so keys such as F1 or the shift
    /// keys have no name in this stub.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Home = 278,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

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
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_ReleaseNext = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Fixed at 0 here, and touches below is always an empty array. Unity reports the fingers
        /// on the screen in the current frame.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static bool multiTouchEnabled { get; set; }
        public static bool anyKey { get { return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }

        // Presses the key during the next Engine.Step; it is released on the frame after.
        public static void SimulateKeyDown(KeyCode key)
        {
            s_Pending.Add(key);
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static Touch GetTouch(int index)
        {
            throw new UnityException("Index out of bounds.");
        }

        internal static void BeginFrame()
        {
            s_Up.Clear();
            foreach (KeyCode key in s_ReleaseNext)
            {
                s_Held.Remove(key);
                s_Up.Add(key);
            }
            s_ReleaseNext.Clear();
            s_Down.Clear();
            foreach (KeyCode key in s_Pending)
            {
                s_Down.Add(key);
                s_Held.Add(key);
                s_ReleaseNext.Add(key);
            }
            s_Pending.Clear();
        }

        internal static void EndFrame()
        {
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            s_Down.Clear();
            s_Held.Clear();
            s_Up.Clear();
            s_ReleaseNext.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
