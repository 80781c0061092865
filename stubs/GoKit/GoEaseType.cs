// Stand-in for GoKit's GoEaseType and its ease functions (tween library, not available here).
using System;

/// <summary>
/// The ease curves the game uses; Linear is the default.
/// </summary>
public enum GoEaseType
{
    Linear,
    SineIn,
    SineOut,
    SineInOut,
    BackOut
}

/// <summary>
/// Maps a linear progress in [0, 1] through the standard (Penner) ease formulas.
/// </summary>
internal static class GoEasing
{
    private const float BackOvershoot = 1.70158f;

    public static float Evaluate(GoEaseType easeType, float t)
    {
        switch (easeType)
        {
            case GoEaseType.SineIn:
                return 1f - (float)Math.Cos(t * Math.PI / 2.0);
            case GoEaseType.SineOut:
                return (float)Math.Sin(t * Math.PI / 2.0);
            case GoEaseType.SineInOut:
                return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
            case GoEaseType.BackOut:
                t -= 1f;
                return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
            default:
                return t;
        }
    }
}
