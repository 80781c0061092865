/*
 * Fades an Image through a list of colours in equal steps on unscaled time, so it keeps running
 * when the time scale is zero. Activate shows the panel, sets the first colour and starts the
 * first step. Update is then called each frame and returns true once the last colour is reached,
 * hiding the panel unless keepLastColor is set. SetupFader only stores values, which take effect
 * at the next Activate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.RunnerCore.HollywoodRush
{
    [Serializable]
    public class ColorFader : Panel, IActivatable
    {
        public Image image;
        public float fadeDuration = 2f;
        public Color[] colors;
        int _head = 0;
        float _stepDuration;
        float _timeStamp;
        public bool keepLastColor;

        public void Activate()
        {
            Show();
            _head = 0;
            image.color = colors[_head];
            // Four colours make three steps, so over 1.5 seconds each step takes 0.5 seconds.
            _stepDuration = fadeDuration / (colors.Length - 1);
            _timeStamp = Time.unscaledTime + _stepDuration;
        }

        public bool Update()
        {
            float timeLeft = _timeStamp - Time.unscaledTime;

            // Color.Lerp clamps t to 0..1, so once the step's time is used up the colour is
            // exactly the next entry and the equality check below passes.
            image.color = Color.Lerp(colors[_head], colors[_head + 1], 1 - (timeLeft / _stepDuration));

            if (image.color == colors[_head + 1])
            {
                _head++;
                _timeStamp = Time.unscaledTime + _stepDuration;
                if (_head == colors.Length - 1)
                {
                    if (!keepLastColor)
                    {
                        Hide();
                    }
                    return true;
                }
            }

            return false;
        }

        public void Deactivate()
        {
            Hide();
        }

        public void SetupFader(float duration, Color[] colors, bool keepLastColor = false)
        {
            this.fadeDuration = duration;
            this.colors = colors;
            this.keepLastColor = keepLastColor;
        }
    }
}
