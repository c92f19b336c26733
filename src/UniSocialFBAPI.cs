using System;
using System.Collections.Generic;

/// <summary>
/// The game's way into Facebook's Graph API, whichever Facebook plug-in carries the calls. This
/// part holds what does not depend on the plug-in: the app ID, reading replies, and asking the
/// player before a permission is requested.
/// </summary>
public abstract class UniSocialFBAPI
{
	static UniSocialFBAPI instance = null;

	/// <summary>
	/// Null until a plug-in has been initialised.
	/// </summary>
	public static UniSocialFBAPI Instance
	{
		get { return instance; }
	}

	// Permissions the player refused this session; they are not asked about again, so a refusal
	// does not bring the question back after every finished level.
	static List<string> refused = new List<string>();

	string appID;

	protected UniSocialFBAPI(string appID)
	{
		this.appID = appID;
		instance = this;
	}

	public string AppID
	{
		get { return appID; }
	}

	/// <summary>
	/// Sends a Graph request. onResult gets the reply as a dictionary when it is a JSON object,
	/// otherwise as its text (posting a score answers "true"); a failure comes as a dictionary
	/// holding "error". Returns the request when the plug-in gives one that can be cancelled,
	/// otherwise null.
	/// </summary>
	public abstract RenrivanHTTP.Request GraphAPI(string query, Action<object> onResult, Dictionary<string, object> properties, RenrivanHTTP.Methods method);

	/// <summary>
	/// Asks the plug-in for the permission; onDone runs when the plug-in has answered, whatever
	/// the answer.
	/// </summary>
	protected abstract void RequestPermission(string permission, Action onDone);

	/// <summary>
	/// onResult gets true when the permission is granted. If it is not, the player is asked first
	/// (title and message, with the cancel and ok buttons), and only on ok is it requested; the
	/// grant is then read back from Facebook, because the player may still refuse there.
	/// </summary>
	public void CheckForPermissions(string permission, string title, string message, Action<bool> onResult)
	{
		CheckGranted(permission,
			delegate(bool granted)
			{
				if (granted || refused.Contains(permission))
				{
					onResult(granted);
					return;
				}

				UniSocial.AskOkCancel(title, message,
					delegate(bool agreed)
					{
						if (!agreed)
						{
							refused.Add(permission);
							onResult(false);
							return;
						}

						RequestPermission(permission,
							delegate
							{
								CheckGranted(permission, onResult);
							});
					});
			});
	}

	/// <summary>
	/// Reads the player's permissions from Graph: a list of entries with "permission" and
	/// "status". An error reply counts as not granted.
	/// </summary>
	void CheckGranted(string permission, Action<bool> onResult)
	{
		GraphAPI("me/permissions",
			delegate(object result)
			{
				bool granted = false;
				Dictionary<string, object> dict = GetNonErrorDict(result);
				List<object> data = dict != null && dict.ContainsKey("data") ? dict["data"] as List<object> : null;
				if (data != null)
				{
					foreach (object e in data)
					{
						Dictionary<string, object> entry = e as Dictionary<string, object>;
						if (entry != null && entry.ContainsKey("permission") && entry.ContainsKey("status") &&
							entry["permission"].ToString() == permission && entry["status"].ToString() == "granted")
						{
							granted = true;
						}
					}
				}
				onResult(granted);
			},
			null, RenrivanHTTP.Methods.GET);
	}

	/// <summary>
	/// The reply as a dictionary, or null when it is not one or it reports an error.
	/// </summary>
	public static Dictionary<string, object> GetNonErrorDict(object result)
	{
		Dictionary<string, object> dict = result as Dictionary<string, object>;
		if (dict == null || dict.ContainsKey("error"))
		{
			return null;
		}
		return dict;
	}
}
