// Stand-in for StrangeIoC's contexts (library not available here): a context per ContextView with its injection and
// command binders, the first-context rule and the cross-context bindings shared by all live contexts.
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.injector.impl;

namespace strange.extensions.context.impl
{
    /// <summary>
    /// Holds the binders. The constructor makes them and runs Start: mapBindings, postBindings. The first live
    /// context is Context.firstContext; cross-context bindings live while any context does.
    /// </summary>
    public class Context
    {
        private static readonly List<Context> live = new List<Context>();
        private static Dictionary<Type, InjectionBinding> crossContextBindings;

        public Context(MonoBehaviour view)
        {
            if (live.Count == 0)
            {
                crossContextBindings = new Dictionary<Type, InjectionBinding>();
            }
            live.Add(this);
            ContextView holder = view as ContextView;
            if (holder != null)
            {
                holder.context = this;
            }
            injectionBinder = new InjectionBinder(crossContextBindings);
            commandBinder = new CommandBinder(injectionBinder);
            Start();
        }

        public static Context firstContext
        {
            get { return live.Count > 0 ? live[0] : null; }
        }

        public InjectionBinder injectionBinder { get; private set; }
        public CommandBinder commandBinder { get; private set; }

        public virtual Context Start()
        {
            mapBindings();
            postBindings();
            return this;
        }

        /// <summary>Injects a view that registered with this context.</summary>
        public virtual void AddView(object view)
        {
            injectionBinder.Inject(view);
        }

        /// <summary>Called when the ContextView is destroyed: the context stops being live and its commands unhook.</summary>
        public virtual void OnRemove()
        {
            live.Remove(this);
            commandBinder.UnbindAll();
        }

        protected virtual void mapBindings()
        {
        }

        protected virtual void postBindings()
        {
        }
    }

    /// <summary>
    /// The signal-and-command flavour of context that the framework's contexts derive from.
    /// </summary>
    public class MVCSContext : Context
    {
        public MVCSContext(MonoBehaviour view) : base(view)
        {
        }
    }

    /// <summary>
    /// The MonoBehaviour at the root of a context; views under it register with its context.
    /// </summary>
    public class ContextView : MonoBehaviour
    {
        public Context context { get; set; }

        protected virtual void OnDestroy()
        {
            if (context != null)
            {
                context.OnRemove();
            }
        }
    }
}
