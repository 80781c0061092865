// Stand-in for GoKit's GoTweenConfig (tween library, not available here): the fluent description of
// a tween's properties, ease, delay and loops.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fluent tween settings. Each property takes an end value; callers pass isRelative false only.
/// </summary>
public class GoTweenConfig
{
    internal readonly List<GoTweenProperty> Properties = new List<GoTweenProperty>();
    internal GoEaseType EaseType = GoEaseType.Linear;
    internal float Delay;
    internal int Iterations = 1;
    internal GoLoopType LoopType = GoLoopType.RestartFromBeginning;

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
    {
        return Add("position", endValue);
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return Add("localPosition", endValue);
    }

    public GoTweenConfig rotation(Quaternion endValue, bool isRelative = false)
    {
        return Add("rotation", endValue);
    }

    public GoTweenConfig localRotation(Quaternion endValue, bool isRelative = false)
    {
        return Add("localRotation", endValue);
    }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        return Add("localScale", endValue);
    }

    /// <summary>
    /// Tweens the Color member called propertyName (e.g. "color" of a SpriteRenderer or Graphic).
    /// </summary>
    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
    {
        return Add(propertyName, endValue);
    }

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        EaseType = easeType;
        return this;
    }

    public GoTweenConfig setDelay(float seconds)
    {
        Delay = seconds;
        return this;
    }

    /// <summary>
    /// Runs the tween iterations times (-1: forever); PingPong plays every other iteration backwards.
    /// </summary>
    public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
    {
        Iterations = iterations;
        LoopType = loopType;
        return this;
    }

    internal GoTweenConfig Add(GoTweenProperty property)
    {
        Properties.Add(property);
        return this;
    }

    private GoTweenConfig Add(string memberName, object endValue)
    {
        return Add(new GoValueProperty(memberName, endValue));
    }
}
