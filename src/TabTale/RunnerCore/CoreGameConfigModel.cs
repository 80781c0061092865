using System.Linq;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// The runner core's share of the "game_config" row: revive, score, chase and gravity values.
    /// GameConfigData reads the same row with the game's own values besides; the columns it does
    /// not name are skipped.
    /// </summary>
    public class CoreGameConfigData : IConfigData
    {
        public string id;
        public int reviveCostMultiplier;
        public int pointsPerUnit;
        public float chaseDuration;
        public float reviveDuration;
        /// <summary>
        /// 0 means unlimited revives.
        /// </summary>
        public int maxReviveCount;
        public float gravity;

        public string GetTableName()
        {
            return "game_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// Reads the first (and only) row of game_config.
    /// </summary>
    public class CoreGameConfigModel : ConfigModel<CoreGameConfigData>
    {
        private CoreGameConfigData Data
        {
            get
            {
                return _configs.First();
            }
        }

        public int reviveCostMultiplier { get { return Data.reviveCostMultiplier; } }
        public int pointsPerUnit { get { return Data.pointsPerUnit; } }
        public float chaseDuration { get { return Data.chaseDuration; } }
        public float reviveDuration { get { return Data.reviveDuration; } }
        public int maxReviveCount { get { return Data.maxReviveCount; } }
        public float gravity { get { return Data.gravity; } }
    }
}
