// Stand-in for the Unity player loop (engine not available here): the host hook that boots the game and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Host hook: Boot, Frame, Reset, RootObjects, Log and SetFocus. A frame runs input edges, Start, FixedUpdate,
    /// Update, coroutines, Invoke timers, LateUpdate, physics messages, end-of-frame coroutines, deferred
    /// destruction and a pending scene load, then time advances by 1/30 s (scaled by Time.timeScale).
    /// </summary>
    public static partial class Engine
    {
        private const int WaitFrame = 0;
        private const int WaitTime = 1;
        private const int WaitChild = 2;
        private const int WaitEnd = 3;
        private const int WaitFixed = 4;
        private const double Epsilon = 1e-6;

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        private static bool initialized;
        private static bool inEndOfFrame;

        /// <summary>Runs [RuntimeInitializeOnLoadMethod] methods (once per process), then loads scene 0 if one is registered.</summary>
        public static bool Boot()
        {
            if (!initialized)
            {
                initialized = true;
                foreach (Type type in typeof(Engine).Assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                        {
                            method.Invoke(null, null);
                        }
                    }
                }
            }
            if (SceneManager.sceneCountInBuildSettings == 0)
            {
                return false;
            }
            SceneManager.LoadNow(0);
            return true;
        }

        /// <summary>Runs one frame of 1/30 s game time.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Input.BeginFrame();
            behaviours.RemoveAll(b => b.m_Destroyed);
            RunStarts();
            RunMessage("FixedUpdate");
            Resume(WaitFixed);
            RunMessage("Update");
            Resume(WaitFrame);
            RunInvokes();
            RunMessage("LateUpdate");
            Physics.Step();
            inEndOfFrame = true;
            Resume(WaitEnd);
            inEndOfFrame = false;
            RunDestroys();
            SceneManager.LoadPending();
            Time.Advance();
        }

        /// <summary>Destroys every object (DontDestroyOnLoad ones and Resources templates too) and resets time, input, prefs cache and queues.</summary>
        public static void Reset()
        {
            // An OnDestroy may make a new root (a lazy singleton reached while tearing down); it goes too.
            while (roots.Count > 0)
            {
                foreach (GameObject go in roots.ToArray())
                {
                    DestroyNow(go);
                }
            }
            if ((object)hiddenRoot != null)
            {
                DestroyNow(hiddenRoot);
                hiddenRoot = null;
            }
            roots.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            hold = 0;
            newRootParent = null;
            Resources.Clear();
            SceneManager.Clear();
            Time.Clear();
            Input.Clear();
            PlayerPrefs.Clear();
        }

        /// <summary>Live root GameObjects in creation order.</summary>
        public static IList<GameObject> RootObjects
        {
            get { return roots.ToArray(); }
        }

        public static void Log(string line)
        {
            Console.Error.WriteLine(line);
        }

        /// <summary>Sends OnApplicationFocus(focus) and OnApplicationPause(!focus) to the scripts of active objects.</summary>
        public static void SetFocus(bool focus)
        {
            if (focus)
            {
                Broadcast("OnApplicationPause", false);
                Broadcast("OnApplicationFocus", true);
            }
            else
            {
                Broadcast("OnApplicationFocus", false);
                Broadcast("OnApplicationPause", true);
            }
        }

        private static void Broadcast(string message, bool value)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.m_Destroyed && behaviour.m_Awoken && behaviour.m_GameObject.activeInHierarchy)
                {
                    Send(behaviour, message, value, true);
                }
            }
        }

        private static void RunStarts()
        {
            List<MonoBehaviour> waiting = new List<MonoBehaviour>();
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour behaviour in batch)
                {
                    if (behaviour.m_Destroyed)
                    {
                        continue;
                    }
                    if (!behaviour.m_EnableSent)
                    {
                        waiting.Add(behaviour);
                        continue;
                    }
                    behaviour.m_Started = true;
                    Send(behaviour, "Start", null, false);
                }
            }
            pendingStart.AddRange(waiting);
        }

        private static void RunMessage(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.m_Started && behaviour.m_EnableSent && !behaviour.m_Destroyed)
                {
                    Send(behaviour, message, null, false);
                }
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.routine = routine;
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopRoutines(MonoBehaviour owner, IEnumerator routine, Coroutine which)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (ReferenceEquals(coroutine.owner, owner) && (routine == null || coroutine.routine == routine) && ((object)which == null || coroutine == which))
                {
                    coroutine.done = true;
                }
            }
        }

        private static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (coroutine.done)
            {
                return;
            }
            if (!more)
            {
                coroutine.done = true;
                foreach (Coroutine waiting in coroutines.ToArray())
                {
                    if (!waiting.done && waiting.wait == WaitChild && waiting.child == coroutine)
                    {
                        Step(waiting);
                    }
                }
                return;
            }
            object yielded = coroutine.routine.Current;
            coroutine.frame = Time.frameCount + 1;
            coroutine.wait = WaitFrame;
            if (yielded is WaitForSeconds)
            {
                coroutine.wait = WaitTime;
                coroutine.time = Time.now + ((WaitForSeconds)yielded).seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                coroutine.wait = WaitEnd;
                coroutine.frame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            }
            else if (yielded is WaitForFixedUpdate)
            {
                coroutine.wait = WaitFixed;
            }
            else if (yielded is Coroutine)
            {
                coroutine.wait = WaitChild;
                coroutine.child = (Coroutine)yielded;
            }
            else if (yielded is IEnumerator)
            {
                coroutine.wait = WaitChild;
                coroutine.child = StartRoutine(coroutine.owner, (IEnumerator)yielded);
            }
        }

        /// <summary>Steps the coroutines that wait for this phase and are due.</summary>
        private static void Resume(int phase)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done)
                {
                    continue;
                }
                bool due;
                switch (coroutine.wait)
                {
                    case WaitTime:
                        due = phase == WaitFrame && Time.frameCount >= coroutine.frame && Time.now + Epsilon >= coroutine.time;
                        break;
                    case WaitChild:
                        due = phase == WaitFrame && coroutine.child.done;
                        break;
                    case WaitFrame:
                        due = phase == WaitFrame && Time.frameCount >= coroutine.frame;
                        break;
                    default:
                        due = phase == coroutine.wait && Time.frameCount >= coroutine.frame;
                        break;
                }
                if (due)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>A pending Invoke/InvokeRepeating call.</summary>
        private sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            InvokeTimer timer = new InvokeTimer();
            timer.owner = owner;
            timer.method = method;
            timer.due = Time.now + delay;
            timer.repeat = repeat;
            invokes.Add(timer);
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (InvokeTimer timer in invokes)
            {
                if (ReferenceEquals(timer.owner, owner) && (method == null || timer.method == method))
                {
                    timer.cancelled = true;
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (InvokeTimer timer in invokes.ToArray())
            {
                if (timer.cancelled || timer.owner.m_Destroyed || Time.now + Epsilon < timer.due)
                {
                    continue;
                }
                if (timer.repeat > 0f)
                {
                    timer.due += timer.repeat;
                }
                else
                {
                    timer.cancelled = true;
                }
                if (!Send(timer.owner, timer.method, null, false))
                {
                    Debug.LogError("Trying to Invoke method: " + timer.owner.GetType().Name + "." + timer.method + " couldn't be called.");
                }
            }
            invokes.RemoveAll(t => t.cancelled || t.owner.m_Destroyed);
        }
    }
}
