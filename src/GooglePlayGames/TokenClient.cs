/*
 * Declares account token queries, where the authorization code and ID token calls take a server
 * client ID.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;

namespace GooglePlayGames {
    internal interface TokenClient {
        string GetEmail();
 
        string GetAccessToken();
   
        string GetAuthorizationCode(string serverClientId);

        string GetIdToken(string serverClientId);

    }
}
