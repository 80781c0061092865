using System;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// A float interval that config rows hold; GetRandom picks a value inside it.
    /// </summary>
    [Serializable]
    public struct Range
    {
        public static readonly Range clamp01 = new Range(0f, 1f);

        public float min;
        public float max;

        public Range(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        public float GetRandom()
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
