// Stand-in for UnityEngine.Input and KeyCode: keys, mouse buttons, the mouse position and scroll are
// state the host sets; a key or button's Down/Up answer and the scroll hold until the end of the
// frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static readonly HashSet<int> _buttons = new HashSet<int>(), _buttonsDown = new HashSet<int>(), _buttonsUp = new HashSet<int>();

        static Input()
        {
            PlayerLoop.onLateFrame += () => { _down.Clear(); _up.Clear(); _buttonsDown.Clear(); _buttonsUp.Clear(); mouseScrollDelta = Vector2.zero; };
            PlayerLoop.onReset += () =>
            {
                _held.Clear(); _down.Clear(); _up.Clear();
                _buttons.Clear(); _buttonsDown.Clear(); _buttonsUp.Clear();
                mousePosition = Vector3.zero;
                mouseScrollDelta = Vector2.zero;
            };
        }

        /// <summary>Presses or releases a key (the host's side).</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed ? _held.Add(key) : _held.Remove(key)) (pressed ? _down : _up).Add(key);
        }

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

        /// <summary>In pixels from the bottom left of the screen; set by the host.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>This frame's scroll; set by the host.</summary>
        public static Vector2 mouseScrollDelta { get; set; }

        /// <summary>Presses or releases mouse button 0 (left), 1 (right) or 2 (middle) (the host's side).</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed ? _buttons.Add(button) : _buttons.Remove(button)) (pressed ? _buttonsDown : _buttonsUp).Add(button);
        }

        public static bool GetMouseButton(int button) { return _buttons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return _buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return _buttonsUp.Contains(button); }
    }
}
