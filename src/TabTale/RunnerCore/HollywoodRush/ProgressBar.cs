/*
 * Animates a fill bar that can wrap around several times before settling on a final width.
 * Initialize and Reset return updater to the idle handler and clear the counters, and Reset also
 * empties the fill. UpdateProgress does one frame of movement at LevelUI's progress speed on
 * unscaled time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    [Serializable]
    public class ProgressBar : Panel
    {
        public RectTransform frame;
        public RectTransform fill;
        private float _progress, _targetWidth;
        int _bars;
        float _cachedWidth;

        public VoidDelegate updater;

        public void Initialize()
        {
            updater = CoreEventManager.IdleVoid;
            _progress = 0;
            _targetWidth = 0;
            _bars = 0;
        }

        public void Reset()
        {
            updater = CoreEventManager.IdleVoid;
            _progress = 0;
            _targetWidth = 0;
            _bars = 0;
            fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _targetWidth);
        }

        void UpdateProgress()
        {
            float width = fill.rect.width;

            // Example: with _cachedWidth 200, two bars pending and a target of 50, the fill runs
            // to 200 and restarts at 0 twice, then runs to 50 and the updater goes idle.
            if (_bars > 0)
            {
                width = Mathf.MoveTowards(width, _cachedWidth, Time.unscaledDeltaTime * LevelUI.instance.uiProgressSpeed);
                if (Mathf.Approximately(width, _cachedWidth))
                {
                    width = _cachedWidth;
                    _bars--;
                }
            }
            else
            {
                width = Mathf.MoveTowards(width, _targetWidth, Time.unscaledDeltaTime * LevelUI.instance.uiProgressSpeed);

                if (width >= _targetWidth)
                {
                    updater = CoreEventManager.IdleVoid;
                }
            }
            fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            // Reaching the wrap width snaps the fill back to 0 so the next bar starts empty.
            if (Mathf.Approximately(width, _cachedWidth))
            {
                width = 0;
                fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            }
        }
    }
}
