using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Publishing;
using System;

/// <summary>
/// Anything that exposes a read-only property name.
/// </summary>
public interface IGenericProperty
{
	string propertyName { get; }
}

/// <summary>
/// Implemented by types that take a payload of type TData through SetData.
/// </summary>
public interface IModalDataReceiver<TData>
{
	void SetData (TData data);
}

/// <summary>
/// Anything that can be shown through Show.
/// </summary>
public interface IPopupable 
{
	void Show ();	
}

/// <summary>
/// Store callbacks: one per purchase outcome, each receiving the IAP config id of that purchase.
/// </summary>
public interface ITTStoreResolver 
{
	void Init();

	void OnPurchaseSuccesfullResolve(string iapConfigId);

	void OnPurchaseCanceledResolve(string iapConfigId);

	void OnPurchaseFailedResolve(string iapConfigId);

	void OnRestorePurchaseComplete(bool done);

	/// <summary>
	/// Returns a pack id for the given currency amount; the result is a string id, not a count.
	/// </summary>
	string GetFirstReviveCurrencyRecomendedPack(int amount);
}

namespace Facebook.Unity
{
	/// <summary>
	/// Adds a read-only AccessToken to the common result fields.
	/// </summary>
	public interface ILoginResult : IResult
	{
		/// <summary>
		/// Gets the access token.
		/// </summary>
		/// <value>The access token.</value>
		AccessToken AccessToken
		{
			get;
		}
	}

	public interface IAppRequestResult : IResult
	{
		/// <summary>
		/// Gets the request identifier.
		/// </summary>
		/// <value>The request identifier.</value>
		string RequestID
		{
			get;
		}

		/// <summary>
		/// Gets the recipients.
		/// </summary>
		/// <value>The recipients.</value>
		System.Collections.Generic.IEnumerable<string> To
		{
			get;
		}
	}

	/// <summary>
	/// A result given when the app is trying to share.
	/// </summary>
	public interface IShareResult : IResult
	{
		/// <summary>
		/// Gets the post identifier.
		/// </summary>
		/// <value>The post identifier.</value>
		string PostId
		{
			get;
		}
	}

	/// <summary>
	/// Adds the id of the created group to the common result fields.
	/// </summary>
	public interface IGroupCreateResult : IResult
	{
		/// <summary>
		/// Gets the created group identifier.
		/// </summary>
		/// <value>The identifier.</value>
		string GroupId
		{
			get;
		}
	}

	/// <summary>
	/// Graph results can carry a list, a texture, or both.
	/// </summary>
	public interface IGraphResult : IResult
	{
		/// <summary>
		/// Gets the results as a list.
		/// </summary>
		/// <value>The list of results.</value>
		System.Collections.Generic.IList<object> ResultList
		{
			get;
		}

		/// <summary>
		/// Gets the cached Texture2D.
		/// </summary>
		/// <value>The cached Texture2D.</value>
		UnityEngine.Texture2D Texture
		{
			get;
		}
	}

	/// <summary>
	/// Every field is documented as optional, so each may be absent.
	/// </summary>
	public interface IAppLinkResult : IResult
	{
		/// <summary>
		/// Gets the url of the current App link, if any.
		/// </summary>
		/// <value>The url.</value>
		string Url
		{
			get;
		}

		/// <summary>
		/// Gets the target url of the current App link, if any.
		/// </summary>
		/// <value>The targetUrl.</value>
		string TargetUrl
		{
			get;
		}

		/// <summary>
		/// Gets the ref for the current App link, if any.
		/// </summary>
		/// <value>The ref.</value>
		string Ref
		{
			get;
		}

		/// <summary>
		/// Gets the extra data in the App link, if any.
		/// </summary>
		/// <value>The extras.</value>
		System.Collections.Generic.IDictionary<string, object> Extras
		{
			get;
		}
	}

	/// <summary>
	/// Internal, so CallbackId is visible only inside this assembly.
	/// </summary>
	internal interface IInternalResult : IResult
	{
		string CallbackId
		{
			get;
		}
	}

	/// <summary>
	/// A result given from any callback that deals with the result.
	/// </summary>
	public interface IResult
	{
		/// <summary>
		/// Gets the current error.
		/// </summary>
		/// <value>The error.</value>
		string Error
		{
			get;
		}

		/// <summary>
		/// Gets all the parameters in the result.
		/// </summary>
		/// <value>The dictionary.</value>
		System.Collections.Generic.IDictionary<string, object> ResultDictionary
		{
			get;
		}

		/// <summary>
		/// Gets the raw result.
		/// </summary>
		/// <value>The raw result.</value>
		string RawResult
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Facebook.Unity.IResult"/> was cancel.
		/// </summary>
		/// <value><c>true</c> if cancelled; otherwise, <c>false</c>.</value>
		bool Cancelled
		{
			get;
		}
	}

	/// <summary>
	/// Delegate for when the Facebook SDK as a whole is initialized.
	/// </summary>
	public delegate void InitDelegate();
	/// <summary>
	/// Delegate to handle the callback of any Facebook call.
	/// </summary>
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	/// <summary>
	/// Delegate to handle what to do when unity is deactivated (i.e. going into a popup)
	/// </summary>
	public delegate void HideUnityDelegate(bool isUnityShown);
	/// <summary>
	/// The HTTP method to use when calling a Graph API endpoint
	/// </summary>
	public enum HttpMethod
	{
		/// <summary>
		/// GET HTTP method
		/// </summary>
		GET,
		/// <summary>
		/// POST HTTP method
		/// </summary>
		POST,
		/// <summary>
		/// DELETE HTTP method
		/// </summary>
		DELETE
	}
	/// <summary>
	/// The type of OG action being taken.
	/// </summary>
	public enum OGActionType
	{
		/// <summary>
		/// Represents sending something
		/// </summary>
		SEND,
		/// <summary>
		/// Represents asking for something
		/// </summary>
		ASKFOR,
		/// <summary>
		/// Represents turning something
		/// </summary>
		TURN
	}
	/// <summary>
	/// The mode for the various share dialogs. See
	/// https://developers.facebook.com/docs/reference/dialogs/ for more info.
	/// </summary>
	public enum ShareDialogMode
	{
		/// <summary>
		/// The default mode, which will automatically choose the best mode unless overriden in the SDK settings
		/// </summary>
		AUTOMATIC,
		/// <summary>
		/// Use the native dialogs, requires the FB app to be installed
		/// </summary>
		NATIVE,
		/// <summary>
		/// Use the web based dialogs
		/// </summary>
		WEB,
		/// <summary>
		/// Use the feed based dialogs, available only for Share Dialog
		/// </summary>
		FEED
	}
}
