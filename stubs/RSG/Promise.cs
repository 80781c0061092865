// Stand-in for RSG's C# Promises library (not available here): a promise of one value that is
// resolved or rejected once; handlers added later run at once.
using System;
using System.Collections.Generic;

namespace RSG
{
    /// <summary>
    /// The outcome of an operation that may finish later.
    /// </summary>
    public interface IPromise<PromisedT>
    {
        void Done(Action<PromisedT> onResolved);

        void Done(Action<PromisedT> onResolved, Action<Exception> onRejected);
    }

    /// <summary>
    /// Pending until Resolve or Reject; then every handler, earlier or later, runs with the outcome.
    /// A rejection with no rejection handler is dropped.
    /// </summary>
    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        private readonly List<Action<PromisedT>> resolvedHandlers = new List<Action<PromisedT>>();
        private readonly List<Action<Exception>> rejectedHandlers = new List<Action<Exception>>();
        private bool settled;
        private PromisedT value;
        private Exception error;

        public void Resolve(PromisedT value)
        {
            Settle(value, null);
        }

        public void Reject(Exception error)
        {
            Settle(default(PromisedT), error);
        }

        public void Done(Action<PromisedT> onResolved)
        {
            Done(onResolved, null);
        }

        public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            if (!settled)
            {
                resolvedHandlers.Add(onResolved);
                rejectedHandlers.Add(onRejected);
                return;
            }
            Run(onResolved, onRejected);
        }

        private void Settle(PromisedT result, Exception failure)
        {
            settled = true;
            value = result;
            error = failure;
            for (int i = 0; i < resolvedHandlers.Count; i++)
            {
                Run(resolvedHandlers[i], rejectedHandlers[i]);
            }
            resolvedHandlers.Clear();
            rejectedHandlers.Clear();
        }

        private void Run(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            if (error == null)
            {
                onResolved(value);
            }
            else if (onRejected != null)
            {
                onRejected(error);
            }
        }
    }
}
