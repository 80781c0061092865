// Stand-in for the maker's popup queue (framework not available here): popups are shown one at a time, in request
// order.
using System.Collections.Generic;

namespace TabTale
{
    /// <summary>
    /// Queues popups and calls Show() on one at a time; Hide moves on to the next.
    /// </summary>
    public class PopUpManager
    {
        private readonly List<IPopupable> queue = new List<IPopupable>();
        private IPopupable showing;

        public void RequestToShow(IPopupable popup)
        {
            if (popup != showing && !queue.Contains(popup))
            {
                queue.Add(popup);
            }
            ShowNext();
        }

        /// <summary>The popup is done: the next one in the queue is shown.</summary>
        public void Hide(IPopupable popup)
        {
            queue.Remove(popup);
            if (showing == popup)
            {
                showing = null;
            }
            ShowNext();
        }

        /// <summary>Forgets the popup (its view is going away) without showing the next one.</summary>
        public void Remove(IPopupable popup)
        {
            queue.Remove(popup);
            if (showing == popup)
            {
                showing = null;
            }
        }

        private void ShowNext()
        {
            if (showing != null || queue.Count == 0)
            {
                return;
            }
            showing = queue[0];
            queue.RemoveAt(0);
            showing.Show();
        }
    }
}
