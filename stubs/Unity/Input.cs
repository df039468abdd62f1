// Stand-in for Unity's Input: keys that the host sets, read by the game during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, LeftControl = 306, LeftAlt = 308,
        Mouse0 = 323,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> wanted = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        /// <summary>Host: holds a key down (or lets it go) from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                wanted.Add(key);
            }
            else
            {
                wanted.Remove(key);
            }
        }

        internal static void BeginFrame()
        {
            up.Clear();
            foreach (KeyCode k in held)
            {
                if (!wanted.Contains(k))
                {
                    up.Add(k);
                }
            }
            held.Clear();
            held.UnionWith(wanted);
        }

        internal static void Reset()
        {
            held.Clear();
            wanted.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }
    }
}
