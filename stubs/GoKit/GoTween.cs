// Stand-in for GoKit's GoTween (tween library, not available here): one running tween with delay,
// iterations, ping-pong loops and easing.
using UnityEngine;

/// <summary>
/// A tween of one target. Start values are read when the delay is over; each frame the eased
/// progress of the current iteration is applied to every property.
/// </summary>
public class GoTween
{
    private readonly object target;
    private readonly float duration;
    private readonly GoTweenConfig config;
    private float elapsed;
    private bool started;

    internal GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
    }

    internal bool IsFinished { get; private set; }

    /// <summary>
    /// Stops the tween where it is; it is dropped on the next frame.
    /// </summary>
    public void destroy()
    {
        IsFinished = true;
    }

    internal void Advance(float deltaTime)
    {
        if (IsFinished)
        {
            return;
        }
        if (target == null || (target is Object && (Object)target == null))
        {
            IsFinished = true;
            return;
        }
        elapsed += deltaTime;
        float time = elapsed - config.Delay;
        if (time < 0f)
        {
            return;
        }
        if (!started)
        {
            started = true;
            foreach (GoTweenProperty property in config.Properties)
            {
                property.Prepare(target);
            }
        }
        int iteration = duration > 0f ? (int)System.Math.Floor(time / duration) : int.MaxValue;
        float progress;
        if (config.Iterations >= 0 && iteration >= config.Iterations)
        {
            iteration = System.Math.Max(config.Iterations, 1) - 1;
            progress = 1f;
            IsFinished = true;
        }
        else
        {
            progress = (time - iteration * duration) / duration;
        }
        if (config.LoopType == GoLoopType.PingPong && iteration % 2 == 1)
        {
            progress = 1f - progress;
        }
        float eased = GoEasing.Evaluate(config.EaseType, progress);
        foreach (GoTweenProperty property in config.Properties)
        {
            property.Apply(target, eased);
        }
    }
}
