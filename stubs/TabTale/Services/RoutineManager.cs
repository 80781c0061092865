// Stand-in for the maker's routine manager (framework not available here): routines over IEnumerable that outlive
// whoever started them, driven by one hidden object kept across scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A running routine. <c>yield return null</c> waits a frame; a yielded number waits that many seconds of game time.
/// </summary>
public class Routine
{
    internal IEnumerator steps;
    internal float wait;
    internal int startFrame;

    public bool finished { get; internal set; }

    /// <summary>Runs one step; false when the routine has ended.</summary>
    internal bool Step()
    {
        if (finished)
        {
            return false;
        }
        if (!steps.MoveNext())
        {
            finished = true;
            return false;
        }
        object current = steps.Current;
        wait = current == null ? 0f : Convert.ToSingle(current);
        return true;
    }
}

/// <summary>
/// Runs routines once a frame from its own hidden object, so they go on after their starter is destroyed.
/// </summary>
public class RoutineManager : MonoBehaviour
{
    private static RoutineManager core;
    private readonly List<Routine> routines = new List<Routine>();

    public static RoutineManager Core
    {
        get
        {
            if (core == null)
            {
                GameObject go = new GameObject("RoutineManager");
                DontDestroyOnLoad(go);
                core = go.AddComponent<RoutineManager>();
            }
            return core;
        }
    }

    /// <summary>Starts a routine; its first step runs on the manager's next update after this frame.</summary>
    public Routine startRoutine(IEnumerable routine)
    {
        Routine node = new Routine { steps = routine.GetEnumerator(), startFrame = Time.frameCount };
        routines.Add(node);
        return node;
    }

    /// <summary>Starts a routine and runs its first step now.</summary>
    public Routine startRoutineAsap(IEnumerable routine)
    {
        Routine node = startRoutine(routine);
        Run(node);
        return node;
    }

    /// <summary>
    /// Calls tick once a frame for as long as this manager lives (the framework's services tick this way); an
    /// exception is logged and the ticking goes on, as for an Update.
    /// </summary>
    internal Routine startTicking(Action tick)
    {
        return startRoutine(Ticks(tick));
    }

    private static IEnumerable Ticks(Action tick)
    {
        while (true)
        {
            try
            {
                tick();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            yield return null;
        }
    }

    /// <summary>Stops a routine; finished ones and null are accepted.</summary>
    public void destroyRoutine(Routine routine)
    {
        if (routine == null)
        {
            return;
        }
        routine.finished = true;
        routines.Remove(routine);
    }

    /// <summary>Runs a routine to its end now, ignoring its waits.</summary>
    public void flushRoutine(Routine routine)
    {
        while (Run(routine))
        {
        }
        routines.Remove(routine);
    }

    private void Update()
    {
        foreach (Routine routine in routines.ToArray())
        {
            if (routine.finished || routine.startFrame == Time.frameCount)
            {
                continue;
            }
            if (routine.wait > 0f)
            {
                routine.wait -= Time.deltaTime;
                if (routine.wait > 0.0001f)
                {
                    continue;
                }
            }
            Run(routine);
        }
        routines.RemoveAll(r => r.finished);
    }

    /// <summary>One step; an exception ends only this routine and is logged, as Unity does for a coroutine.</summary>
    private bool Run(Routine routine)
    {
        try
        {
            return routine.Step();
        }
        catch (Exception e)
        {
            routine.finished = true;
            Debug.LogError(e.ToString());
            return false;
        }
    }
}
