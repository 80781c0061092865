// Stand-in for GoKit's Transform extension methods (tween library, not available here).
using UnityEngine;

/// <summary>
/// Tween shortcuts on Transform.
/// </summary>
public static class GoKitExtensions
{
    /// <summary>
    /// Shakes the position (local or world), the scale and/or the local or world euler angles, as
    /// shakeType selects, for duration seconds, then puts them back.
    /// </summary>
    public static GoTween shake(this Transform self, float duration, Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
    {
        GoTweenConfig config = new GoTweenConfig();
        if ((shakeType & GoShakeType.Position) != 0)
        {
            config.Add(new GoShakeProperty(useLocalProperties ? "localPosition" : "position", shakeMagnitude, frameMod));
        }
        if ((shakeType & GoShakeType.Scale) != 0)
        {
            config.Add(new GoShakeProperty("localScale", shakeMagnitude, frameMod));
        }
        if ((shakeType & GoShakeType.Eulers) != 0)
        {
            config.Add(new GoShakeProperty(useLocalProperties ? "localEulerAngles" : "eulerAngles", shakeMagnitude, frameMod));
        }
        return Go.to(self, duration, config);
    }
}
