// Stand-in for the Facebook SDK's types that the in-tree Facebook.Unity interfaces name (SDK not
// available here); nothing calls into them, so they carry no members.

namespace Facebook.Unity
{
    /// <summary>
    /// The logged-in user's access token (named by ILoginResult).
    /// </summary>
    public class AccessToken
    {
    }

    /// <summary>
    /// The SDK's platform API (base of IMobileFacebook).
    /// </summary>
    public interface IFacebook
    {
    }

    /// <summary>
    /// Receives the platform's completion messages (base of IMobileFacebookCallbackHandler).
    /// </summary>
    public interface IFacebookCallbackHandler
    {
    }

    /// <summary>
    /// The result of an app invite dialog.
    /// </summary>
    public interface IAppInviteResult : IResult
    {
    }
}
