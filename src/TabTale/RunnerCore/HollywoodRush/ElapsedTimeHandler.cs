using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// A spawn timer measured on game time: the first wait comes from the initial range, each later one from the
    /// cooldown range.
    /// </summary>
    public class ElapsedTimeHandler
    {
        private Range _initial;
        private Range _cooldown;
        private float _start;
        private float _wait;

        public void Initialize(Range initial, Range cooldown)
        {
            _initial = initial;
            _cooldown = cooldown;
            Initialize();
        }

        public void Initialize(float initial, Range cooldown)
        {
            Initialize(new Range(initial, initial), cooldown);
        }

        /// <summary>Restarts with a fresh initial wait.</summary>
        public void Initialize()
        {
            Restart(_initial);
        }

        public void ResetCooldown()
        {
            Restart(_cooldown);
        }

        public bool isReady
        {
            get { return timeLeft <= 0f; }
        }

        public float timeLeft
        {
            get { return _wait - (Time.time - _start); }
        }

        private void Restart(Range wait)
        {
            _start = Time.time;
            _wait = wait.GetRandom();
        }
    }
}
