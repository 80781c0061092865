// Stand-in for the maker's framework parameter tables (not available here): named values from
// general_parameters and platform leaderboard ids from leaderboard_config.
using System.Globalization;

namespace TabTale
{
    /// <summary>
    /// One named value of general_parameters, kept as text.
    /// </summary>
    public class GeneralParameterConfigData : IConfigData
    {
        public string id;
        public string value;

        public string GetTableName()
        {
            return "general_parameters";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// Typed reads of general_parameters; a missing or unreadable value gives the caller's default.
    /// </summary>
    public class GeneralParameterConfigModel : ConfigModel<GeneralParameterConfigData>
    {
        public int GetInt(string key, int defaultValue)
        {
            int result;
            return int.TryParse(GetValue(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public float GetFloat(string key, float defaultValue)
        {
            float result;
            return float.TryParse(GetValue(key), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public bool GetBool(string key, bool defaultValue)
        {
            bool result;
            return bool.TryParse(GetValue(key), out result) ? result : defaultValue;
        }

        public string GetString(string key, string defaultValue)
        {
            return GetValue(key) ?? defaultValue;
        }

        private string GetValue(string key)
        {
            GeneralParameterConfigData row = GetConfig(key);
            return row == null ? null : row.value;
        }
    }

    /// <summary>
    /// Maps a leaderboard name used by the game to the platform's leaderboard id.
    /// </summary>
    public class LeaderboardConfigData : IConfigData
    {
        public string id;
        public string leaderboardId;

        public string GetTableName()
        {
            return "leaderboard_config";
        }

        public string GetId()
        {
            return id;
        }
    }

    /// <summary>
    /// Leaderboard ids by name.
    /// </summary>
    public class LeaderboardConfigModel : ConfigModel<LeaderboardConfigData>
    {
        public string GetLeaderboardId(string name)
        {
            LeaderboardConfigData row = GetConfig(name);
            return row == null ? null : row.leaderboardId;
        }
    }
}
