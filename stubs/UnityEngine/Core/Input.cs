// Stand-in for UnityEngine's Input (engine not available here): keys and mouse as the host sets them, with per-frame edges.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keyboard and mouse state set by the host; GetKeyDown/Up and GetMouseButtonDown/Up report the changes
    /// made since the previous frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> framePressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> frameReleased = new HashSet<KeyCode>();
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] buttonPressed = new bool[3];
        private static readonly bool[] buttonReleased = new bool[3];
        private static readonly bool[] frameButtonPressed = new bool[3];
        private static readonly bool[] frameButtonReleased = new bool[3];
        private static Vector3 mouse;

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return framePressed.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return frameReleased.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return buttons[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return frameButtonPressed[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return frameButtonReleased[button];
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        /// <summary>Host setter: a key goes down or up (seen by the next frame).</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down && held.Remove(key))
            {
                released.Add(key);
            }
        }

        /// <summary>Host setter: a mouse button (0 left, 1 right, 2 middle) goes down or up.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (buttons[button] != down)
            {
                buttons[button] = down;
                (down ? buttonPressed : buttonReleased)[button] = true;
            }
        }

        public static void SetMousePosition(Vector3 position)
        {
            mouse = position;
        }

        internal static void BeginFrame()
        {
            framePressed.Clear();
            framePressed.UnionWith(pressed);
            pressed.Clear();
            frameReleased.Clear();
            frameReleased.UnionWith(released);
            released.Clear();
            for (int i = 0; i < buttons.Length; i++)
            {
                frameButtonPressed[i] = buttonPressed[i];
                frameButtonReleased[i] = buttonReleased[i];
                buttonPressed[i] = false;
                buttonReleased[i] = false;
            }
        }

        internal static void Clear()
        {
            held.Clear();
            pressed.Clear();
            released.Clear();
            System.Array.Clear(buttons, 0, buttons.Length);
            System.Array.Clear(buttonPressed, 0, buttons.Length);
            System.Array.Clear(buttonReleased, 0, buttons.Length);
            BeginFrame();
            mouse = Vector3.zero;
        }
    }
}
