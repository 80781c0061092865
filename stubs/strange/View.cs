// Stand-in for StrangeIoC's mediated View (library not available here): on Awake a view finds its context (nearest
// ContextView up the hierarchy, else the first context) and has itself injected.
using UnityEngine;
using strange.extensions.context.impl;

namespace strange.extensions.mediation.impl
{
    /// <summary>
    /// A MonoBehaviour injected by its context on Awake; Start retries if no context existed at Awake.
    /// </summary>
    public class View : MonoBehaviour
    {
        public bool registeredWithContext { get; set; }

        protected virtual void Awake()
        {
            registeredWithContext = false;
            RegisterWithContext();
        }

        protected virtual void Start()
        {
            if (!registeredWithContext)
            {
                RegisterWithContext();
            }
        }

        protected virtual void OnDestroy()
        {
        }

        private void RegisterWithContext()
        {
            Context context = null;
            for (Transform t = transform; t != null && context == null; t = t.parent)
            {
                ContextView holder = t.GetComponent<ContextView>();
                if (holder != null)
                {
                    context = holder.context;
                }
            }
            context = context ?? Context.firstContext;
            if (context != null)
            {
                registeredWithContext = true;
                context.AddView(this);
            }
        }
    }
}
