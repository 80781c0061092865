// Stand-in for the Google Play services Java wrappers that the in-tree Com.Google.Android.Gms
// interfaces name (plugin not available here); nothing calls into them, so they carry no members.

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// A result delivered later (returned by Stats.loadPlayerStats).
    /// </summary>
    public class PendingResult<R>
    {
    }

    /// <summary>
    /// Connection to Google Play services.
    /// </summary>
    public class GoogleApiClient
    {
    }

    /// <summary>
    /// Outcome status of a call (returned by Result.getStatus).
    /// </summary>
    public class Status
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// The loaded player stats result.
    /// </summary>
    public class Stats_LoadPlayerStatsResultObject
    {
    }

    /// <summary>
    /// The player's statistics (returned by Stats_LoadPlayerStatsResult.getPlayerStats).
    /// </summary>
    public interface PlayerStats
    {
    }
}
