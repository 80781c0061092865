// Stand-in for the maker's ticker service (framework not available here): countdown timers in real time against
// ServerTime, checked once a frame by a routine on RoutineManager.Core.
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;

namespace TabTale
{
    /// <summary>A timer ran out; the payload is its id.</summary>
    public class TimerLoopCompleteSignal : Signal<string>
    {
    }

    /// <summary>
    /// Timers by id, each running until a moment in time. The reward timer counts down to the moment the reward
    /// config's delay after the last collection has passed, as the reward service reckons eligibility.
    /// </summary>
    public class TickerService
    {
        [Inject]
        public RewardService rewardService { get; set; }

        [Inject]
        public ServerTime serverTime { get; set; }

        [Inject]
        public TimerLoopCompleteSignal timerLoopCompleteSignal { get; set; }

        private readonly Dictionary<string, DateTime> timers = new Dictionary<string, DateTime>();

        /// <summary>The reward config whose delay the reward timer counts.</summary>
        public string RewardTimerID
        {
            get { return "gifts"; }
        }

        [PostConstruct]
        public void Init()
        {
            RoutineManager.Core.startTicking(Tick);
        }

        public bool IsTimerRunning(string id)
        {
            return timers.ContainsKey(id);
        }

        /// <summary>No reward timer runs and its moment has passed.</summary>
        public bool RewardTimerExpired()
        {
            return !timers.ContainsKey(RewardTimerID) && serverTime.GetLocalTime() >= RewardDue();
        }

        public void StopTimer(string id)
        {
            timers.Remove(id);
        }

        public void StartRewardTimer()
        {
            timers[RewardTimerID] = RewardDue();
        }

        /// <summary>Time left as hh:mm:ss, zero when the timer is not running.</summary>
        public string TimerCounter(string id)
        {
            TimeSpan left = TimeSpan.Zero;
            DateTime end;
            if (timers.TryGetValue(id, out end) && end > serverTime.GetLocalTime())
            {
                left = end - serverTime.GetLocalTime();
            }
            return string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }

        private DateTime RewardDue()
        {
            return serverTime.ToLocal(rewardService.NextDate(RewardTimerID, 1));
        }

        private void Tick()
        {
            DateTime now = serverTime.GetLocalTime();
            foreach (string id in timers.Where(t => t.Value <= now).Select(t => t.Key).ToList())
            {
                timers.Remove(id);
                timerLoopCompleteSignal.Dispatch(id);
            }
        }
    }
}
