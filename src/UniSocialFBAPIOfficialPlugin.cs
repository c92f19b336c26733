using System;
using System.Collections.Generic;
using System.Text;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The Graph API carried by Facebook's own Unity plug-in (Facebook.Unity.FB). The plug-in keeps
/// the session: when it starts with one, the Facebook platform is told, and it learns who the
/// player is.
/// </summary>
public class UniSocialFBAPIOfficialPlugin : UniSocialFBAPI
{
	UniSocialFBAPIOfficialPlugin(string appID) : base(appID)
	{
	}

	/// <summary>
	/// Only the first call initialises the plug-in; later calls keep the first app ID.
	/// </summary>
	public static void Initialize(string appID)
	{
		if (Instance != null)
		{
			return;
		}

		new UniSocialFBAPIOfficialPlugin(appID);
		FB.Init(OnInitComplete);
	}

	static void OnInitComplete()
	{
		Debug.Log("Facebook initialised, logged in " + FB.IsLoggedIn);
		if (FB.IsLoggedIn)
		{
			UniSocialFacebook.Instance.SessionStarted();
		}
	}

	/// <summary>
	/// A GET carries its properties in the query string; a POST sends them as form data. The
	/// plug-in gives no request object, so there is nothing to cancel and null is returned.
	/// </summary>
	public override RenrivanHTTP.Request GraphAPI(string query, Action<object> onResult, Dictionary<string, object> properties, RenrivanHTTP.Methods method)
	{
		Dictionary<string, string> formData = null;

		if (method == RenrivanHTTP.Methods.POST)
		{
			if (properties != null)
			{
				formData = new Dictionary<string, string>();
				foreach (KeyValuePair<string, object> p in properties)
				{
					formData[p.Key] = p.Value == null ? "" : p.Value.ToString();
				}
			}
		}
		else if (properties != null && properties.Count > 0)
		{
			StringBuilder sb = new StringBuilder(query);
			char separator = query.Contains("?") ? '&' : '?';
			foreach (KeyValuePair<string, object> p in properties)
			{
				sb.Append(separator);
				sb.Append(Uri.EscapeDataString(p.Key));
				sb.Append('=');
				sb.Append(Uri.EscapeDataString(p.Value == null ? "" : p.Value.ToString()));
				separator = '&';
			}
			query = sb.ToString();
		}

		FB.API(query, method == RenrivanHTTP.Methods.POST ? HttpMethod.POST : HttpMethod.GET,
			delegate(IGraphResult result)
			{
				if (onResult != null)
				{
					onResult(ReadResult(result));
				}
			},
			formData);

		return null;
	}

	/// <summary>
	/// An error becomes a dictionary holding "error"; a JSON object becomes a dictionary; anything
	/// else is passed on as its text.
	/// </summary>
	static object ReadResult(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Dictionary<string, object> error = new Dictionary<string, object>();
			error.Add("error", result.Error);
			return error;
		}

		string raw = result.RawResult == null ? "" : result.RawResult;
		Dictionary<string, object> dict = RenrivanMiniJSON.Deserialize(raw) as Dictionary<string, object>;
		if (dict != null)
		{
			return dict;
		}
		return raw;
	}

	/// <summary>
	/// Publishing permissions are granted through a new sign-in that asks for them.
	/// </summary>
	protected override void RequestPermission(string permission, Action onDone)
	{
		FB.LogInWithPublishPermissions(new List<string> { permission },
			delegate
			{
				onDone();
			});
	}
}
