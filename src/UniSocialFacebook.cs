using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Facebook platform. It has leaderboards (scores of the player and their friends) but no
/// achievements. Its player is known once the Facebook API has a session and Graph has said who
/// the player is; nothing in the game starts a Facebook sign-in itself.
/// </summary>
public class UniSocialFacebook : UniSocialPlatform
{
	static UniSocialFacebook instance = null;

	public static UniSocialFacebook Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UniSocialFacebook();
				Register(instance);
			}
			return instance;
		}
	}

	/// <summary>
	/// Called when the player's friend list has been fetched, so leaderboards fetch their scores
	/// again.
	/// </summary>
	public Action friendListUpdated = null;

	// One board per global leaderboard ID, so every caller shares its entries and listeners.
	Dictionary<string, UniSocialLeaderboard> leaderboards = new Dictionary<string, UniSocialLeaderboard>();

	UniSocialFacebook() : base("fb", "Facebook")
	{
	}

	/// <summary>
	/// A board exists only for a definition that lists this platform. A new board fetches its
	/// scores at once when the player is signed in; otherwise the sign-in fills it later.
	/// </summary>
	public override UniSocialLeaderboard GetLeaderboard(string id)
	{
		if (id == null)
		{
			return null;
		}

		UniSocialLeaderboard board = null;
		if (leaderboards.TryGetValue(id, out board))
		{
			return board;
		}

		UniSocialLeaderboardDef def = UniSocialLeaderboardDefs.GetPlatformID(id);
		if (def == null || def.platforms == null)
		{
			return null;
		}

		UniSocialLeaderboardDefPlatform defP = def.GetPlatform(ID);
		if (defP == null)
		{
			return null;
		}

		board = new UniSocialLeaderboardFB(def, defP);
		leaderboards[id] = board;

		if (IsLoggedIn)
		{
			board.UpdateFromServer();
		}
		return board;
	}

	/// <summary>
	/// Called by the Facebook API once it has a signed-in session. Graph is asked who the player
	/// is, then who their friends are.
	/// </summary>
	public void SessionStarted()
	{
		UniSocialFBAPI.Instance.GraphAPI("me", OnPlayerReceived, Fields(), RenrivanHTTP.Methods.GET);
	}

	static Dictionary<string, object> Fields()
	{
		Dictionary<string, object> property = new Dictionary<string, object>();
		property.Add("fields", "id,name");
		return property;
	}

	void OnPlayerReceived(object result)
	{
		Dictionary<string, object> dict = UniSocialFBAPI.GetNonErrorDict(result);
		if (dict == null || !dict.ContainsKey("id"))
		{
			Debug.LogWarning("Facebook did not say who the player is");
			return;
		}

		string name = dict.ContainsKey("name") ? dict["name"].ToString() : "";
		localUser = UniSocialFBUser.Create(dict["id"].ToString(), name, false);

		UniSocialFBAPI.Instance.GraphAPI("me/friends", OnFriendsReceived, Fields(), RenrivanHTTP.Methods.GET);
	}

	/// <summary>
	/// Listeners are told even when the reply is an error or empty, because the player has just
	/// signed in and the boards must be fetched for them anyway.
	/// </summary>
	void OnFriendsReceived(object result)
	{
		Dictionary<string, object> dict = UniSocialFBAPI.GetNonErrorDict(result);
		List<object> friends = dict != null && dict.ContainsKey("data") ? dict["data"] as List<object> : null;
		if (friends != null)
		{
			foreach (object f in friends)
			{
				Dictionary<string, object> friend = f as Dictionary<string, object>;
				if (friend != null && friend.ContainsKey("id"))
				{
					string name = friend.ContainsKey("name") ? friend["name"].ToString() : "";
					UniSocialFBUser.Create(friend["id"].ToString(), name, true);
				}
			}
		}

		if (friendListUpdated != null)
		{
			friendListUpdated();
		}
	}
}
