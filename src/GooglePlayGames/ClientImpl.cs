/*
 * Declares per-platform client hooks: building a platform configuration, fetching player stats
 * through an asynchronous callback, and creating a token client.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;

namespace GooglePlayGames {
    delegate void ReportProgress(string id, double progress, Action<bool> callback);

    internal interface IClientImpl {

        Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

	    void GetPlayerStats (System.IntPtr apiClient, Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
	
	    TokenClient CreateTokenClient();
    }
}
