// Stand-in for the maker's back-button service (framework not available here): a stack of handlers fed by the
// Android back key (Escape), read once a frame by a routine on RoutineManager.Core.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// Marks a view that takes part in back-button handling.
    /// </summary>
    public interface IBackButtonListener
    {
    }

    /// <summary>
    /// Stack of back handlers: a back press calls the newest, which is popped when it answers true (its panel is
    /// closed) and stays when it answers false.
    /// </summary>
    public class BackButtonManager
    {
        private readonly List<BackButtonHandlerDelegate> handlers = new List<BackButtonHandlerDelegate>();

        public int numberOfHandlers
        {
            get { return handlers.Count; }
        }

        [PostConstruct]
        public void Init()
        {
            RoutineManager.Core.startTicking(ReadBackKey);
        }

        public void AddBackButtonHandler(BackButtonHandlerDelegate handler)
        {
            handlers.Add(handler);
        }

        /// <summary>Removes the newest entry of this handler (a fresh delegate of the same method matches).</summary>
        public void RemoveBackButtonHandler(BackButtonHandlerDelegate handler)
        {
            int index = handlers.LastIndexOf(handler);
            if (index >= 0)
            {
                handlers.RemoveAt(index);
            }
        }

        public void clearAll()
        {
            handlers.Clear();
        }

        private void ReadBackKey()
        {
            if (!Input.GetKeyDown(KeyCode.Escape) || handlers.Count == 0)
            {
                return;
            }
            int top = handlers.Count - 1;
            BackButtonHandlerDelegate newest = handlers[top];
            if (newest() && top < handlers.Count && handlers[top] == newest)
            {
                handlers.RemoveAt(top);
            }
        }
    }
}
