using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats {
    //
    // C# Wrapper for interface com.google.android.gms.games.stats.Stats
    //
    public interface Stats {

        /// <summary>
        /// The result arrives through a PendingResult; forceReload is passed through unchanged.
        /// </summary>
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient apiClient, bool forceReload);
    }

    //
    // C# Wrapper for interface com.google.android.gms.games.stats.Stats$LoadPlayerStatsResult
    //
    public interface Stats_LoadPlayerStatsResult : Result {

        PlayerStats getPlayerStats();
    }
}
