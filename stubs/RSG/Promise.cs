// Stand-in for RSG's C# Promises library (not available here): every promise here is resolved before it is
// handed out and none is rejected, so Done runs its handler at once with the value.
using System;

namespace RSG
{
    /// <summary>
    /// The outcome of an operation.
    /// </summary>
    public interface IPromise<PromisedT>
    {
        void Done(Action<PromisedT> onResolved);

        void Done(Action<PromisedT> onResolved, Action<Exception> onRejected);
    }

    /// <summary>
    /// A promise that its maker resolves before returning it; Done hands the value to the handler.
    /// </summary>
    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        private PromisedT value;

        public void Resolve(PromisedT value)
        {
            this.value = value;
        }

        public void Done(Action<PromisedT> onResolved)
        {
            onResolved(value);
        }

        public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            onResolved(value);
        }
    }
}
