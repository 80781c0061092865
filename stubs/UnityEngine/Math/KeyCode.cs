// Stand-in for UnityEngine's KeyCode, Space and SendMessageOptions enums (engine not available here), with Unity's numbers.

namespace UnityEngine
{
    /// <summary>
    /// Keys the game and the host use (Escape is Android's back key; Mouse0 and the two after it are the mouse buttons).
    /// </summary>
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6,
        A = 97, C = 99, D = 100, I = 105, L = 108, O = 111, Q = 113, R = 114, S = 115, T = 116, W = 119,
        Keypad1 = 257, Keypad2, Keypad3,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323
    }

    /// <summary>
    /// The frame a transform operation works in.
    /// </summary>
    public enum Space
    {
        World = 0,
        Self = 1
    }

    /// <summary>
    /// Whether SendMessage complains when no component has the method.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
