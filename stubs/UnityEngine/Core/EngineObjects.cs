// Stand-in for the Unity runtime's object bookkeeping (engine not available here): roots, activation callbacks, messages and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Object bookkeeping of the engine: live roots, scripts, Awake/OnEnable/OnDisable as activation changes,
    /// reflective message calls, and destruction with OnDisable/OnDestroy.
    /// </summary>
    public static partial class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<Type, Dictionary<string, Message>> messages = new Dictionary<Type, Dictionary<string, Message>>();
        private static GameObject hiddenRoot;

        /// <summary>While above zero (a scene or template is being built) no Awake/OnEnable/OnDisable run.</summary>
        internal static int hold;

        /// <summary>Where new root objects go instead of the scene (the hidden template root while a template is built).</summary>
        internal static Transform newRootParent;

        /// <summary>Inactive root, outside the scene, that holds the Resources templates.</summary>
        internal static GameObject HiddenRoot
        {
            get
            {
                if ((object)hiddenRoot == null)
                {
                    hiddenRoot = GameObject.CreateBare("Resources", typeof(Transform));
                    hiddenRoot.m_ActiveSelf = false;
                }
                return hiddenRoot;
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if ((object)newRootParent != null)
            {
                go.m_Transform.m_Parent = newRootParent;
                newRootParent.m_Children.Add(go.m_Transform);
            }
            else
            {
                roots.Add(go);
            }
        }

        internal static void Register(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if ((object)behaviour != null)
            {
                behaviours.Add(behaviour);
            }
        }

        /// <summary>Active GameObjects of the scene, depth first in hierarchy order.</summary>
        internal static List<GameObject> ActiveObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                CollectActive(root, found);
            }
            return found;
        }

        private static void CollectActive(GameObject go, List<GameObject> found)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed)
            {
                return;
            }
            found.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectActive(child.m_GameObject, found);
            }
        }

        /// <summary>Brings every script of the subtree in line with its object's active state.</summary>
        internal static void Refresh(GameObject go)
        {
            if (hold > 0 || go.m_Destroyed)
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                Sync(component);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (ReferenceEquals(child.m_Parent, go.m_Transform))
                {
                    Refresh(child.m_GameObject);
                }
            }
        }

        /// <summary>Awake on first activation, then OnEnable or OnDisable as enabled and active say; queues Start.</summary>
        internal static void Sync(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if ((object)behaviour == null || hold > 0 || behaviour.m_Destroyed || behaviour.m_GameObject.m_Dying)
            {
                return;
            }
            GameObject go = behaviour.m_GameObject;
            if (!go.activeInHierarchy)
            {
                Disable(behaviour);
                StopRoutines(behaviour);
                return;
            }
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, "Awake", null, false);
            }
            bool wanted = behaviour.m_Enabled && !behaviour.m_Destroyed && go.activeInHierarchy;
            if (wanted && !behaviour.m_EnableSent)
            {
                behaviour.m_EnableSent = true;
                Send(behaviour, "OnEnable", null, false);
                if (!behaviour.m_StartQueued)
                {
                    behaviour.m_StartQueued = true;
                    pendingStart.Add(behaviour);
                }
            }
            else if (!wanted)
            {
                Disable(behaviour);
            }
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (behaviour.m_EnableSent)
            {
                behaviour.m_EnableSent = false;
                Send(behaviour, "OnDisable", null, false);
            }
        }

        internal static void ChildrenChanged(Transform parent)
        {
            if ((object)parent == null || hold > 0)
            {
                return;
            }
            foreach (Component component in parent.m_GameObject.components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if ((object)behaviour != null && behaviour.m_EnableSent)
                {
                    Send(behaviour, "OnTransformChildrenChanged", null, false);
                }
            }
        }

        /// <summary>Calls a message on a script if its class (or a base class) declares it; exceptions are logged, as Unity does.</summary>
        internal static bool Send(MonoBehaviour behaviour, string message, object argument, bool hasArgument)
        {
            Message found = FindMessage(behaviour.GetType(), message, hasArgument);
            if (found == null)
            {
                return false;
            }
            try
            {
                found.Method.Invoke(behaviour, found.TakesArgument ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>A script's message method and whether it takes the argument.</summary>
        private sealed class Message
        {
            public MethodInfo Method;
            public bool TakesArgument;
        }

        private static Message FindMessage(Type type, string message, bool hasArgument)
        {
            Dictionary<string, Message> known;
            if (!messages.TryGetValue(type, out known))
            {
                known = new Dictionary<string, Message>();
                messages[type] = known;
            }
            string key = hasArgument ? message + "/1" : message;
            Message found;
            if (known.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo withoutArgument = null;
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != message || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = method.GetParameters().Length;
                    if (count == 1 && hasArgument)
                    {
                        found = new Message { Method = method, TakesArgument = true };
                    }
                    else if (count == 0)
                    {
                        withoutArgument = method;
                    }
                }
                if (found == null && withoutArgument != null)
                {
                    found = new Message { Method = withoutArgument };
                }
            }
            known[key] = found;
            return found;
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            if (!Object.IsNull(obj))
            {
                doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
            }
        }

        private static void RunDestroys()
        {
            for (int pass = 0; pass < 10 && doomed.Count > 0; pass++)
            {
                KeyValuePair<Object, double>[] entries = doomed.ToArray();
                doomed.Clear();
                bool any = false;
                foreach (KeyValuePair<Object, double> entry in entries)
                {
                    if (Time.now + Epsilon >= entry.Value)
                    {
                        DestroyNow(entry.Key);
                        any = true;
                    }
                    else
                    {
                        doomed.Add(entry);
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        /// <summary>Destroys now: OnDisable and OnDestroy for the scripts, then the object (and its subtree) equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyTree(go);
                return;
            }
            Component component = obj as Component;
            if ((object)component == null)
            {
                obj.m_Destroyed = true;
                return;
            }
            // A Transform is kept without a word here. Unity also refuses to destroy a Transform,
            // but it logs an error saying so.
            if (component is Transform)
            {
                return;
            }
            MonoBehaviour behaviour = component as MonoBehaviour;
            if ((object)behaviour != null)
            {
                TearDown(behaviour);
            }
            component.m_GameObject.components.Remove(component);
            component.m_Destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.m_Dying)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject member in tree)
            {
                member.m_Dying = true;
            }
            foreach (GameObject member in tree)
            {
                foreach (Component component in member.components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if ((object)behaviour != null)
                    {
                        TearDown(behaviour);
                    }
                }
            }
            Transform parent = go.m_Transform.m_Parent;
            if ((object)parent != null)
            {
                parent.m_Children.Remove(go.m_Transform);
            }
            else
            {
                roots.Remove(go);
            }
            foreach (GameObject member in tree)
            {
                member.m_Destroyed = true;
                foreach (Component component in member.components)
                {
                    component.m_Destroyed = true;
                }
            }
            if ((object)parent != null && !parent.m_GameObject.m_Dying)
            {
                ChildrenChanged(parent);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectTree(child.m_GameObject, tree);
            }
        }

        private static void TearDown(MonoBehaviour behaviour)
        {
            if (behaviour.m_Destroyed)
            {
                return;
            }
            Disable(behaviour);
            StopRoutines(behaviour);
            if (behaviour.m_Awoken)
            {
                behaviour.m_Awoken = false;
                Send(behaviour, "OnDestroy", null, false);
            }
        }
    }
}
