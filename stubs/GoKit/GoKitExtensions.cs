// Stand-in for GoKit's Transform extension methods (tween library, not available here).
using UnityEngine;

/// <summary>
/// Tween shortcuts on Transform.
/// </summary>
public static class GoKitExtensions
{
    /// <summary>
    /// Shakes the position (local or world) for duration seconds, then puts it back. The one caller
    /// shakes GoShakeType.Position only.
    /// </summary>
    public static GoTween shake(this Transform self, float duration, Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
    {
        GoTweenConfig config = new GoTweenConfig();
        config.Add(new GoShakeProperty(useLocalProperties ? "localPosition" : "position", shakeMagnitude, frameMod));
        return Go.to(self, duration, config);
    }
}
