// Stand-in for the Google Play Games plugin's types that the in-tree GooglePlayGames interfaces name
// (plugin not available here); nothing calls into them, so they carry no members.

namespace GooglePlayGames
{
    /// <summary>
    /// The signed-in player.
    /// </summary>
    public class PlayGamesLocalUser
    {
        /// <summary>
        /// The player's statistics, handed to IClientImpl.GetPlayerStats callbacks.
        /// </summary>
        public class PlayerStats
        {
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Status of a Play Games call.
    /// </summary>
    public enum CommonStatusCodes
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>
    /// Native platform settings made by IClientImpl.CreatePlatformConfiguration.
    /// </summary>
    public class PlatformConfiguration
    {
    }
}
