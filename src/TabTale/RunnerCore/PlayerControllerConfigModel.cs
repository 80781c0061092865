using System.Linq;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// The runner's movement tuning, one row of "player_controller_config": jump height (units)
    /// and duration (s), slide speed and slide duration (s).
    /// </summary>
    public class PlayerControllerConfigData : IConfigData
    {
        public string id;
        public float jumpHeight;
        public float jumpDuration;
        public float slideSpeed;
        public float rollDuration;

        public string GetTableName()
        {
            return "player_controller_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// Reads the first (and only) row of the player controller table.
    /// </summary>
    public class PlayerControllerConfigModel : ConfigModel<PlayerControllerConfigData>
    {
        private PlayerControllerConfigData Data
        {
            get
            {
                return _configs.First();
            }
        }

        public float jumpHeight { get { return Data.jumpHeight; } }
        public float jumpDuration { get { return Data.jumpDuration; } }
        public float slideSpeed { get { return Data.slideSpeed; } }
        public float rollDuration { get { return Data.rollDuration; } }
    }
}
