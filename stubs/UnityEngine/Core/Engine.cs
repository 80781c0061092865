// Stand-in for the Unity player loop (engine not available here): the host hook that boots the game and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Host hook: Boot, Frame, Reset, RootObjects and Log. A frame runs input edges, Start, Update, coroutines,
    /// LateUpdate, physics messages (unless time stands still), deferred destruction and a pending scene load, then
    /// time advances by 1/30 s (scaled by Time.timeScale).
    /// </summary>
    public static partial class Engine
    {
        private const double Epsilon = 1e-6;

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static bool initialized;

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
            RunMessage("Update");
            RunCoroutines();
            RunMessage("LateUpdate");
            if (Time.timeScale > 0f)
            {
                Physics.Step();
            }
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

        /// <summary>Stops every coroutine of the owner.</summary>
        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (ReferenceEquals(coroutine.owner, owner))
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
            if (!more)
            {
                coroutine.done = true;
            }
            coroutine.frame = Time.frameCount + 1;
        }

        /// <summary>Steps the coroutines that are due this frame.</summary>
        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && Time.frameCount >= coroutine.frame)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
