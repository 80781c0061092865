/*
 * Debug actions for the level map that fake match results and currency through the injected match,
 * social and player models. Each level cheat replays a match via CheatSetLevel, then moves
 * mapManager.lastFoundLevel and calls setupButtonsAndGates to redraw the map.
 */
using UnityEngine;
using System;
namespace TabTale.RunnerCore.HollywoodRush
{
    public class MapCheatManager : GameView
    {
        public MapManager mapManager;
        [Inject]
        public MatchStateModel matchStateModel { get; set; }
        [Inject]
        public ISocialSync socialSync { get; set; }
        [Inject]
        public PlayerStateModel playerState { get; set; }


        /// <summary>
        /// Follows the steps of a real match in order: start in the level, refresh friends' scores,
        /// set the star objective, end with the status, then record the level as last started and
        /// reset the map's cached state.
        /// </summary>
        void CheatSetLevel(string levelId, int stars, MatchStatus status)
        {
            matchStateModel.StartMatchInLevel(levelId);
            socialSync.RefreshRelationsScores(levelId);
            matchStateModel.SetProgress(Objective.ProgressType.OBJECTIVE_STARS, stars, false);
            matchStateModel.EndMatch(status);
            playerState.setLastStartedLevel(mapManager.gameObject.GetComponent<MapLevelsManager>().levelIndex(levelId));
            mapManager.ResetLocalVariables();
        }

        /// <summary>
        /// Wins the level at lastFoundLevel (at least 1) and moves the marker one past it, so
        /// repeated presses win levels in sequence.
        /// </summary>
        void CheatXstar(int star)
        {
            int index = mapManager.lastFoundLevel;
            if (index < 1)
                index = 1;
            CheatSetLevel(mapManager.gameObject.GetComponent<MapLevelsManager>().levelName(index), star, MatchStatus.Won);
            mapManager.lastFoundLevel = index + 1;
            mapManager.setupButtonsAndGates();
        }
        public void Cheat1star()
        {
            CheatXstar(1);
        }

        public void Cheat2star()
        {
            CheatXstar(2);
        }

        public void Cheat3star()
        {
            CheatXstar(3);
        }

        public void CheatAddHardCurrency()
        {
            matchStateModel.IncreaseCurrencyEarned(Currency.Type.HARD, 10);
        }

        public void CheatAddSoftCurrency()
        {
            matchStateModel.IncreaseCurrencyEarned(Currency.Type.SOFT, 10000);
        }

        public void CheatClear()
        {
            int index = mapManager.lastFoundLevel;
            // Marks levels below lastFoundLevel as lost with zero stars; lastFoundLevel 5 replays
            // levels 4, 3, 2, 1, and at 1 or less nothing runs.
            for (int i = index - 1; i > 0; --i)
                CheatSetLevel(mapManager.gameObject.GetComponent<MapLevelsManager>().levelName(i), 0, MatchStatus.Lost);
            mapManager.lastFoundLevel = -1;
            mapManager.setupButtonsAndGates();
        }

        public void CheatWinAll()
        {
            int index = mapManager.lastFoundLevel;
            // Wins every level from lastFoundLevel through 100, whatever the real level count. Any
            // lastFoundLevel below 1, including the -1 left by CheatClear, starts at level 1.
            if (index < 1)
                index = 1;
            int last = 100;
            for (int i = index; i <= last; ++i)
                CheatSetLevel(mapManager.gameObject.GetComponent<MapLevelsManager>().levelName(i), 3, MatchStatus.Won);
            mapManager.lastFoundLevel = last;
            mapManager.setupButtonsAndGates();
        }

    }

}
