// Stand-in for the maker's framework (not available here): the hidden, scene-independent object that gives its
// plain-class services a frame tick and a coroutine host.
using System;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// Hidden MonoBehaviour kept across scene loads; calls its owner's tick once a frame.
    /// </summary>
    public class ServiceBehaviour : MonoBehaviour
    {
        public Action tick;

        public static ServiceBehaviour Create(string name, Action tick)
        {
            GameObject go = new GameObject(name);
            DontDestroyOnLoad(go);
            ServiceBehaviour behaviour = go.AddComponent<ServiceBehaviour>();
            behaviour.tick = tick;
            return behaviour;
        }

        private void Update()
        {
            if (tick != null)
            {
                tick();
            }
        }
    }
}
