// Stand-in for GoKit's Go (tween library, not available here): starts tweens and runs them each frame
// from a hidden MonoBehaviour kept across scene loads.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tween entry point and engine: the instance, made on first use, advances every live tween by
/// Time.deltaTime in its Update and drops the finished, destroyed or orphaned ones.
/// </summary>
public class Go : MonoBehaviour
{
    private static Go instance;

    private readonly List<GoTween> tweens = new List<GoTween>();

    /// <summary>
    /// Tweens target's properties named in config to their end values over duration seconds.
    /// </summary>
    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config);
        AddTween(tween);
        return tween;
    }

    internal static void AddTween(GoTween tween)
    {
        if (instance == null)
        {
            GameObject host = new GameObject("GoKit");
            DontDestroyOnLoad(host);
            instance = host.AddComponent<Go>();
        }
        instance.tweens.Add(tween);
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        for (int i = 0; i < tweens.Count; i++)
        {
            tweens[i].Advance(deltaTime);
        }
        tweens.RemoveAll(t => t.IsFinished);
    }
}
