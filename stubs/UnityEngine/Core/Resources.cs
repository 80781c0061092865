// Stand-in for UnityEngine's Resources (engine not available here): templates that view builders register by path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Load returns the template registered for a path, built once on first use under a hidden inactive root
    /// (outside the scene, so no script of it runs); Instantiate copies it.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

        public static void Register(string path, Func<GameObject> build)
        {
            builders[path] = build;
            templates.Remove(path);
        }

        public static Object Load(string path)
        {
            GameObject template;
            if (templates.TryGetValue(path, out template) && !Object.IsNull(template))
            {
                return template;
            }
            Func<GameObject> build;
            if (!builders.TryGetValue(path, out build))
            {
                return null;
            }
            Transform hidden = Engine.HiddenRoot.transform;
            Transform outerParent = Engine.newRootParent;
            Engine.newRootParent = hidden;
            Engine.hold++;
            try
            {
                template = build();
            }
            finally
            {
                Engine.hold--;
                Engine.newRootParent = outerParent;
            }
            if (!ReferenceEquals(template.transform.parent, hidden))
            {
                template.transform.SetParent(hidden, false);
            }
            templates[path] = template;
            return template;
        }

        public static T Load<T>(string path) where T : Object
        {
            GameObject template = Load(path) as GameObject;
            if ((object)template == null || typeof(T).IsAssignableFrom(typeof(GameObject)))
            {
                return template as T;
            }
            return template.GetComponent(typeof(T)) as T;
        }

        internal static void Clear()
        {
            templates.Clear();
        }
    }
}
