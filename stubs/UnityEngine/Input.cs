// Stand-in for UnityEngine.Input, KeyCode, Touch, TouchScreenKeyboardType (Unity engine). There is no touch screen and
// no keyboard: the host feeds key presses, typed text and the mouse position through the stand-in-only setters
// (SetKey / PressKey / AddInputString / SetMousePosition / SetMouseButton); a change shows from the next frame on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311,
        RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }
    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public TouchType type { get; set; }
        public float radius { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static readonly Queue<(KeyCode key, bool pressed)> s_pending = new Queue<(KeyCode, bool)>();
        static string s_pendingString = "";
        static Vector3 s_mousePosition;
        static readonly object s_lock = new object();

        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; }
        public static bool mousePresent => true;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Vector3 mousePosition => s_mousePosition;
        /// <summary>
        /// Always zero here, unlike Unity, which reports the scroll wheel's movement in the current
        /// frame.
        /// </summary>
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static string inputString { get; private set; } = "";
        public static bool anyKey => s_held.Count > 0;
        public static bool anyKeyDown => s_down.Count > 0;
        public static Vector3 acceleration => Vector3.zero;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;
        public static bool imeIsSelected => false;
        public static string compositionString => "";
        public static Vector2 compositionCursorPos { get; set; }
        public static bool simulateMouseWithTouches { get; set; } = true;

        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");

        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        /// <summary>
        /// An unknown name gives false here, unlike Unity, which throws ArgumentException; only
        /// escape, return, enter and enum member names match (case ignored), so Unity names such as
        /// "left shift" or "up" give false.
        /// </summary>
        public static bool GetKey(string name) => TryKey(name, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => TryKey(name, out var k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => TryKey(name, out var k) && GetKeyUp(k);

        static bool TryKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (name == null) return false;
            if (name == "escape") { key = KeyCode.Escape; return true; }
            if (name == "return" || name == "enter") { key = KeyCode.Return; return true; }
            return Enum.TryParse(name, true, out key);
        }

        public static bool GetMouseButton(int button) => s_held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => s_down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => s_up.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// Always 0 here, unlike Unity, which reads the axes set up in the input settings and
        /// throws ArgumentException for a name not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        /// <summary>
        /// Always false here, unlike Unity, where buttons come from the input settings and an
        /// unknown name throws ArgumentException.
        /// </summary>
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        /// <summary>
        /// Does nothing here, unlike Unity, where all axes and buttons read 0 for one frame after
        /// the call.
        /// </summary>
        public static void ResetInputAxes() { }

        // ---- stand-in only: fed by the host ----

        /// <summary>Presses (true) or releases (false) a key; seen from the next frame (one change per key and frame).</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            lock (s_lock) s_pending.Enqueue((key, pressed));
        }

        /// <summary>A press and a release: GetKeyDown is true in the next frame, GetKeyUp in the frame after.</summary>
        public static void PressKey(KeyCode key)
        {
            SetKey(key, true);
            SetKey(key, false);
        }

        /// <summary>Text typed on the keyboard ("\n" for Enter), seen as inputString in the next frame.</summary>
        public static void AddInputString(string text)
        {
            lock (s_lock) s_pendingString += text;
        }

        public static void SetMousePosition(Vector3 position) => s_mousePosition = position;

        public static void SetMouseButton(int button, bool pressed) => SetKey(KeyCode.Mouse0 + button, pressed);

        internal static void NextFrame()
        {
            lock (s_lock)
            {
                s_down.Clear();
                s_up.Clear();
                inputString = s_pendingString;
                s_pendingString = "";
                var changed = new HashSet<KeyCode>();
                var later = new List<(KeyCode, bool)>();
                while (s_pending.Count > 0)
                {
                    var (key, pressed) = s_pending.Dequeue();
                    if (changed.Contains(key)) { later.Add((key, pressed)); continue; }
                    if (pressed && s_held.Add(key)) { s_down.Add(key); changed.Add(key); }
                    else if (!pressed && s_held.Remove(key)) { s_up.Add(key); changed.Add(key); }
                }
                foreach (var e in later) s_pending.Enqueue(e);
            }
        }

        internal static void Reset()
        {
            lock (s_lock)
            {
                s_held.Clear(); s_down.Clear(); s_up.Clear(); s_pending.Clear();
                s_pendingString = ""; inputString = ""; s_mousePosition = Vector3.zero;
            }
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6,
        EmailAddress = 7, NintendoNetworkAccount = 8, Social = 9, Search = 10, DecimalPad = 11
    }

    public struct RangeInt
    {
        public int start, length;
        public RangeInt(int start, int length) { this.start = start; this.length = length; }
        public int end => start + length;
    }
}
