using UnityEngine;
using System;

namespace Facebook.Unity.Mobile
{
	/// <summary>
	/// Internal additions to IFacebook for mobile: app invites, deferred app links and a settable
	/// share dialog mode.
	/// </summary>
	internal interface IMobileFacebook : IFacebook
	{
		/// <summary>
		/// Launches the native dialog to invite people to install the app.
		/// </summary>
		/// <param name="appLinkUrl">Facebook App link for the app.</param>
		/// <param name="previewImageUrl">Preview image URL to use in the dialog.</param>
		/// <param name="callback">Callback.</param>
		void AppInvite(
			System.Uri appLinkUrl,
			System.Uri previewImageUrl,
			FacebookDelegate<IAppInviteResult> callback);

		/// <summary>
		/// Get the deferred app link for the current app if any.
		/// </summary>
		/// <param name='callback'>
		/// Callback with the app's deferred link.
		/// </param>
		void FetchDeferredAppLink(
			FacebookDelegate<IAppLinkResult> callback);

		ShareDialogMode ShareDialogMode { get; set; }

	}

	/// <summary>
	/// Completion handlers take the raw message string for the two mobile-only calls.
	/// </summary>
	internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
	{
		void OnFetchDeferredAppLinkComplete(string message);

		void OnAppInviteComplete(string message);
	}
}
