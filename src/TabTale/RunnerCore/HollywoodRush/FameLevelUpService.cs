using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;

namespace TabTale.RunnerCore.HollywoodRush
{
    /// <summary>
    /// Fame levels reached since the last check, the reward items granted for them, and the fame bar's fill before
    /// and after (0..1).
    /// </summary>
    public class FameLeveledUpSignal : Signal<int[], List<ItemConfigData>, float, float>
    {
    }

    /// <summary>
    /// Settles fame level-ups after a run: takes the levels reached since the last check, grants each level's rewards
    /// (the item_config items of category "fame" whose "level" property is that level, paid out by
    /// RewardService.GrantItem) and always sends FameLeveledUpSignal.
    /// </summary>
    public class FameLevelUpService
    {
        private const string FameCategory = "fame";
        private const string LevelProperty = "level";

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public RewardService rewardService { get; set; }

        [Inject]
        public FameLeveledUpSignal fameLeveledUpSignal { get; set; }

        /// <summary>
        /// The starting fill is read first: it is measured against the previous level, which the level check moves on.
        /// </summary>
        public void LevelUp()
        {
            float startValue = playerStateModel.GetNormalizedPrevFamePoints();
            int[] levels = playerStateModel.CheckIfLeveledUp();
            List<ItemConfigData> rewards = new List<ItemConfigData>();
            foreach (int level in levels)
            {
                string levelValue = level.ToString();
                rewards.AddRange(itemConfigModel.GetAllItems().Where(item => item.category == FameCategory
                    && item.properties.Any(p => p.id == LevelProperty && p.value == levelValue)));
            }
            foreach (ItemConfigData reward in rewards)
            {
                rewardService.GrantItem(reward);
            }
            fameLeveledUpSignal.Dispatch(levels, rewards, startValue, playerStateModel.GetNormalizedFamePoints());
        }
    }
}
