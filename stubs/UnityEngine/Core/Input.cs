// Stand-in for UnityEngine's Input (engine not available here): keys and mouse as the host sets them, with per-frame edges.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keyboard and mouse state set by the host (mouse buttons are the keys from KeyCode.Mouse0 on); the Down and
    /// Up queries report the changes made since the previous frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> framePressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> frameReleased = new HashSet<KeyCode>();
        private static Vector3 mouse;

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return framePressed.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return held.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return framePressed.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return frameReleased.Contains(KeyCode.Mouse0 + button);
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
            SetKey(KeyCode.Mouse0 + button, down);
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
        }

        internal static void Clear()
        {
            held.Clear();
            pressed.Clear();
            released.Clear();
            BeginFrame();
            mouse = Vector3.zero;
        }
    }
}
