// Stand-in for StrangeIoC's signals (library not available here): typed listeners, once-listeners and the hook the
// command binder uses to run commands on each Dispatch.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    /// <summary>
    /// Listener lists shared by every signal arity. Adding a listener twice keeps one; removal is by delegate
    /// equality, so a fresh delegate for the same method and target removes it.
    /// </summary>
    public abstract class BaseSignal
    {
        private readonly List<Delegate> listeners = new List<Delegate>();
        private readonly List<Delegate> onceListeners = new List<Delegate>();
        private readonly List<Action<object[]>> commandListeners = new List<Action<object[]>>();

        /// <summary>The payload types, in Dispatch order.</summary>
        public abstract Type[] GetTypes();

        public void RemoveAllListeners()
        {
            listeners.Clear();
            onceListeners.Clear();
        }

        protected void Add(Delegate listener)
        {
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        protected void AddOnceListener(Delegate listener)
        {
            if (!onceListeners.Contains(listener))
            {
                onceListeners.Add(listener);
            }
        }

        protected void Remove(Delegate listener)
        {
            listeners.Remove(listener);
            onceListeners.Remove(listener);
        }

        /// <summary>The listeners to call for one Dispatch; once-listeners are removed.</summary>
        protected List<Delegate> TakeListeners()
        {
            List<Delegate> copy = new List<Delegate>(listeners);
            copy.AddRange(onceListeners);
            onceListeners.Clear();
            return copy;
        }

        /// <summary>Calls the command hooks after the typed listeners.</summary>
        protected void DispatchToCommands(params object[] args)
        {
            foreach (Action<object[]> listener in commandListeners.ToArray())
            {
                listener(args);
            }
        }

        internal void AddCommandListener(Action<object[]> listener)
        {
            commandListeners.Add(listener);
        }

        internal void RemoveCommandListener(Action<object[]> listener)
        {
            commandListeners.Remove(listener);
        }
    }

    /// <summary>
    /// A signal without payload.
    /// </summary>
    public class Signal : BaseSignal
    {
        public override Type[] GetTypes()
        {
            return Type.EmptyTypes;
        }

        public void AddListener(Action listener)
        {
            Add(listener);
        }

        public void RemoveListener(Action listener)
        {
            Remove(listener);
        }

        public void Dispatch()
        {
            foreach (Action listener in TakeListeners())
            {
                listener();
            }
            DispatchToCommands();
        }
    }

    /// <summary>
    /// A signal with one payload value.
    /// </summary>
    public class Signal<T> : BaseSignal
    {
        public override Type[] GetTypes()
        {
            return new[] { typeof(T) };
        }

        public void AddListener(Action<T> listener)
        {
            Add(listener);
        }

        public void AddOnce(Action<T> listener)
        {
            AddOnceListener(listener);
        }

        public void RemoveListener(Action<T> listener)
        {
            Remove(listener);
        }

        public void Dispatch(T t)
        {
            foreach (Action<T> listener in TakeListeners())
            {
                listener(t);
            }
            DispatchToCommands(t);
        }
    }

    /// <summary>
    /// A signal with two payload values.
    /// </summary>
    public class Signal<T, U> : BaseSignal
    {
        public override Type[] GetTypes()
        {
            return new[] { typeof(T), typeof(U) };
        }

        public void AddListener(Action<T, U> listener)
        {
            Add(listener);
        }

        public void RemoveListener(Action<T, U> listener)
        {
            Remove(listener);
        }

        public void Dispatch(T t, U u)
        {
            foreach (Action<T, U> listener in TakeListeners())
            {
                listener(t, u);
            }
            DispatchToCommands(t, u);
        }
    }

    /// <summary>
    /// A signal with four payload values.
    /// </summary>
    public class Signal<T, U, V, W> : BaseSignal
    {
        public override Type[] GetTypes()
        {
            return new[] { typeof(T), typeof(U), typeof(V), typeof(W) };
        }

        public void AddListener(Action<T, U, V, W> listener)
        {
            Add(listener);
        }

        public void RemoveListener(Action<T, U, V, W> listener)
        {
            Remove(listener);
        }

        public void Dispatch(T t, U u, V v, W w)
        {
            foreach (Action<T, U, V, W> listener in TakeListeners())
            {
                listener(t, u, v, w);
            }
            DispatchToCommands(t, u, v, w);
        }
    }
}
