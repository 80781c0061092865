using System;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// A part of the in-run UI shown and hidden by switching its root object.
    /// </summary>
    [Serializable]
    public class Panel
    {
        public Transform rootPanel;

        public virtual void Show()
        {
            rootPanel.gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            rootPanel.gameObject.SetActive(false);
        }
    }
}
