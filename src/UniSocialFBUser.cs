using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Facebook player: the signed-in one or one of their friends. The Graph ID is kept apart from
/// the platform-prefixed ID, because Graph calls need it bare.
/// </summary>
public class UniSocialFBUser : UniSocialUser
{
	// Every Facebook user met this session, by platform-prefixed ID. Leaderboards walk it to know
	// whose scores to fetch.
	public static Dictionary<string, UniSocialFBUser> allFBUsers = new Dictionary<string, UniSocialFBUser>();

	string faceBookID;

	UniSocialFBUser(string faceBookID, string name) : base(UniSocialFacebook.Instance, faceBookID, name)
	{
		this.faceBookID = faceBookID;
	}

	/// <summary>
	/// friend is false for the signed-in player and true for anyone met through them (the friend
	/// list or a score reply); it only tells the log which one was met. A user already known is
	/// returned as it is, with the newer name, so leaderboard entries that hold it stay valid.
	/// </summary>
	public static UniSocialFBUser Create(string faceBookID, string name, bool friend)
	{
		UniSocialFBUser user = null;
		if (allFBUsers.TryGetValue(UniSocialFacebook.Instance.ID + faceBookID, out user))
		{
			user.name = name;
			return user;
		}

		Debug.Log("Facebook " + (friend ? "friend " : "player ") + faceBookID + " " + name);
		user = new UniSocialFBUser(faceBookID, name);
		allFBUsers[user.ID] = user;
		return user;
	}

	public string FaceBookID
	{
		get { return faceBookID; }
	}
}
