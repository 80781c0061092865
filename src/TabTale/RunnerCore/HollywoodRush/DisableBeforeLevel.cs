/*
 * Shows its GameObject only once the level before enableOnLevelReached has a positive star value,
 * checked once when the view registers, using injected models.
 */
using TabTale;
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
	public class DisableBeforeLevel : GameView
	{

        public int enableOnLevelReached;
        [Inject]
        public LevelStateModel levelStateModel { get; set; }
        [Inject]
        public PlayerStateModel playerState { get; set; }
        [Inject]
        public BackButtonManager backButtonManager { get; set; }

        protected override void OnRegister()
		{
            base.OnRegister();
            gameObject.SetActive(LevelReachedCheck(enableOnLevelReached));
        }
        public bool LevelReachedCheck(int level = 2)
        {
            // Values below 2 are raised to 2, so the lowest level checked is "1"; for example, 5
            // checks level "4".
            if (level < 2)
                level = 2;
            if (levelStateModel.GetLevelProgress((level - 1).ToString(), Objective.ProgressType.OBJECTIVE_STARS).value > 0)
                return true;
            else
                return false;
        }
	}
}
