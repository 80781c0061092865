using System;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// A level was won for the first time; the payload is its number.
    /// </summary>
    public class FirstWinInLevelSignal : Signal<int>
    {
    }

    /// <summary>
    /// Posts the furthest level reached (the level just won, or a higher one already completed) to the game service's
    /// max-progress leaderboard.
    /// </summary>
    public class ReportMaxProgressCommand : Command
    {
        private const string LeaderboardName = "Max Progress";

        [Inject]
        public int level { get; set; }

        [Inject]
        public ISocialService socialService { get; set; }

        [Inject]
        public LeaderboardConfigModel leaderboardConfigModel { get; set; }

        [Inject]
        public ProgressStateModel progressStateModel { get; set; }

        public override void Execute()
        {
            int maxLevel = Math.Max(level, progressStateModel.GetMaxLevel());
            socialService.SetPlayerScore(leaderboardConfigModel.GetLeaderboardId(LeaderboardName), maxLevel);
        }
    }
}
