using System.Collections.Generic;

/// <summary>
/// A player on one platform. The ID is the platform's ID followed by the platform's own user ID,
/// so users of different platforms never clash on a leaderboard that combines them.
/// </summary>
public class UniSocialUser
{
	// Every user made this session, by ID, so a user met again (a friend, a score reply) is the
	// same object and leaderboard entries compare by reference.
	static Dictionary<string, UniSocialUser> allUsers = new Dictionary<string, UniSocialUser>();

	public string name;

	string id;
	UniSocialPlatform platform;

	/// <summary>
	/// A second user with the same ID replaces the first in the lookup.
	/// </summary>
	public UniSocialUser(UniSocialPlatform platform, string platformUserID, string name)
	{
		this.platform = platform;
		this.name = name;
		id = platform.ID + platformUserID;
		allUsers[id] = this;
	}

	/// <summary>
	/// Returns null for an unknown ID instead of throwing.
	/// </summary>
	public static UniSocialUser GetSafeUser(string id)
	{
		UniSocialUser user = null;
		if (id != null)
		{
			allUsers.TryGetValue(id, out user);
		}
		return user;
	}

	public string ID
	{
		get { return id; }
	}

	public UniSocialPlatform Platform
	{
		get { return platform; }
	}

	/// <summary>
	/// True for the player signed in on this user's platform.
	/// </summary>
	public bool IsLocalUser
	{
		get { return platform.LocalUser == this; }
	}

	/// <summary>
	/// Pictures are never downloaded in this build, so every user shows the default one.
	/// </summary>
	public virtual bool IsDefaultPicture
	{
		get { return true; }
	}
}
