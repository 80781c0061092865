// Stand-in for the maker's achievements (framework and game service not available here): progress and completion
// kept in a state file in the save folder.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// One achievement's progress.
    /// </summary>
    public class AchievementData
    {
        public string id;
        public int progress;
        public bool completed;
    }

    /// <summary>
    /// Saved achievements.
    /// </summary>
    public class AchievementStateData : IStateData
    {
        public List<AchievementData> achievements = new List<AchievementData>();

        public string GetStateName()
        {
            return "achievementState";
        }
    }

    /// <summary>
    /// Achievements by id, saved on each change.
    /// </summary>
    public class AchievementStateModel : StateModel<AchievementStateData>
    {
        public AchievementData GetAchievement(string id)
        {
            AchievementData achievement = _data.achievements.FirstOrDefault(a => a.id == id);
            if (achievement == null)
            {
                achievement = new AchievementData { id = id };
                _data.achievements.Add(achievement);
            }
            return achievement;
        }

        public void SetProgress(string id, int progress)
        {
            GetAchievement(id).progress = progress;
            Save();
        }

        /// <summary>True if the achievement was not completed before.</summary>
        public bool Complete(string id)
        {
            AchievementData achievement = GetAchievement(id);
            bool first = !achievement.completed;
            achievement.completed = true;
            Save();
            return first;
        }
    }

    /// <summary>
    /// Reports achievements: completion (logged the first time) and progress.
    /// </summary>
    public class AchievementManager
    {
        [Inject]
        public AchievementStateModel achievementStateModel { get; set; }

        public void Complete(string id)
        {
            if (achievementStateModel.Complete(id))
            {
                Debug.Log("Achievement unlocked: " + id);
            }
        }

        public void IncreaseProgress(string id, int amount)
        {
            achievementStateModel.SetProgress(id, achievementStateModel.GetAchievement(id).progress + amount);
        }

        public void SetProgress(string id, int progress)
        {
            achievementStateModel.SetProgress(id, progress);
        }
    }

    /// <summary>
    /// Follows one achievement for a caller; the game binds it but never asks it anything.
    /// </summary>
    public class AchievementTracker
    {
    }
}
