// Stand-in for GoKit's tween properties (tween library, not available here): reads and writes a
// target's member by name through reflection and blends Vector3, Quaternion and Color values.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One tweened member of a target: Prepare reads the start, Apply writes the value at an eased progress.
/// </summary>
internal abstract class GoTweenProperty
{
    protected readonly string memberName;

    protected GoTweenProperty(string memberName)
    {
        this.memberName = memberName;
    }

    public abstract void Prepare(object target);

    public abstract void Apply(object target, float easedProgress);

    protected object GetValue(object target)
    {
        PropertyInfo property = target.GetType().GetProperty(memberName, BindingFlags.Public | BindingFlags.Instance);
        if (property != null)
        {
            return property.GetValue(target, null);
        }
        return Field(target).GetValue(target);
    }

    protected void SetValue(object target, object value)
    {
        PropertyInfo property = target.GetType().GetProperty(memberName, BindingFlags.Public | BindingFlags.Instance);
        if (property != null)
        {
            property.SetValue(target, value, null);
            return;
        }
        Field(target).SetValue(target, value);
    }

    private FieldInfo Field(object target)
    {
        return target.GetType().GetField(memberName, BindingFlags.Public | BindingFlags.Instance);
    }
}

/// <summary>
/// Tweens a Vector3, Quaternion or Color member from its start value to an end value. Values past 1
/// (BackOut) overshoot.
/// </summary>
internal sealed class GoValueProperty : GoTweenProperty
{
    private readonly object end;
    private object start;

    public GoValueProperty(string memberName, object endValue) : base(memberName)
    {
        end = endValue;
    }

    public override void Prepare(object target)
    {
        start = GetValue(target);
    }

    public override void Apply(object target, float easedProgress)
    {
        SetValue(target, Blend(start, end, easedProgress));
    }

    private static object Blend(object from, object to, float t)
    {
        if (from is Vector3)
        {
            return Vector3.LerpUnclamped((Vector3)from, (Vector3)to, t);
        }
        if (from is Quaternion)
        {
            return Quaternion.SlerpUnclamped((Quaternion)from, (Quaternion)to, t);
        }
        return Color.LerpUnclamped((Color)from, (Color)to, t);
    }
}

/// <summary>
/// Shakes a Vector3 member around its start value by a random offset within the magnitude that fades
/// to nothing over the tween, changing every frameMod-th frame; the end restores the start value.
/// </summary>
internal sealed class GoShakeProperty : GoTweenProperty
{
    private readonly Vector3 magnitude;
    private readonly int frameMod;
    private Vector3 start;
    private int frame;

    public GoShakeProperty(string memberName, Vector3 magnitude, int frameMod) : base(memberName)
    {
        this.magnitude = magnitude;
        this.frameMod = Math.Max(frameMod, 1);
    }

    public override void Prepare(object target)
    {
        start = (Vector3)GetValue(target);
    }

    public override void Apply(object target, float easedProgress)
    {
        if (easedProgress >= 1f)
        {
            SetValue(target, start);
            return;
        }
        if (frame++ % frameMod != 0)
        {
            return;
        }
        float strength = 1f - easedProgress;
        Vector3 offset = new Vector3(
            UnityEngine.Random.Range(-magnitude.x, magnitude.x),
            UnityEngine.Random.Range(-magnitude.y, magnitude.y),
            UnityEngine.Random.Range(-magnitude.z, magnitude.z));
        SetValue(target, start + offset * strength);
    }
}
