using System;
using System.Collections.Generic;

/// <summary>
/// A social service the game can sign in to (Google Play, Facebook, or all of them combined).
/// Each platform is one instance, registered once in a list kept in priority order, and is found
/// by its short ID: the prefix of its users' IDs and the key used in the achievement and
/// leaderboard definitions.
/// </summary>
public abstract class UniSocialPlatform
{
	/// <summary>
	/// Called after a platform joins the list, so existing combined leaderboards can pick up its
	/// board.
	/// </summary>
	public static Action<UniSocialPlatform> newPlatformRegistered = null;

	// Lowest Priority first: the order in which platforms are preferred.
	static List<UniSocialPlatform> platforms = new List<UniSocialPlatform>();

	string id;
	string name;
	float priority = 0;

	// Set by the platform when its player signs in, and cleared on sign out.
	protected UniSocialUser localUser = null;

	// Every platform has one, so callers never need a null check. The base one supports nothing.
	protected UniSocialAchievementsPlatform achievementPlatform;

	protected UniSocialPlatform(string id, string name)
	{
		this.id = id;
		this.name = name;
		achievementPlatform = new UniSocialAchievementsPlatform(this);
	}

	/// <summary>
	/// Called by a platform's Instance once it is fully constructed, so listeners never see a
	/// half-built platform.
	/// </summary>
	protected static void Register(UniSocialPlatform p)
	{
		platforms.Add(p);
		SortPlatforms();

		if (newPlatformRegistered != null)
		{
			newPlatformRegistered(p);
		}
	}

	public static List<UniSocialPlatform> Platforms
	{
		get { return platforms; }
	}

	public static int Count
	{
		get { return platforms.Count; }
	}

	/// <summary>
	/// Returns null for an ID no registered platform has.
	/// </summary>
	public static UniSocialPlatform GetPlatform(string id)
	{
		for (int i = 0; i < platforms.Count; ++i)
		{
			if (platforms[i].id == id)
			{
				return platforms[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Orders by Priority, lowest (most preferred) first.
	/// </summary>
	public static int Compare(UniSocialPlatform a, UniSocialPlatform b)
	{
		return a.priority.CompareTo(b.priority);
	}

	/// <summary>
	/// An insertion sort, because it is stable: platforms of equal priority keep the order in
	/// which they registered, where List.Sort could swap them.
	/// </summary>
	static void SortPlatforms()
	{
		for (int i = 1; i < platforms.Count; ++i)
		{
			UniSocialPlatform p = platforms[i];
			int j = i - 1;
			while (j >= 0 && Compare(platforms[j], p) > 0)
			{
				platforms[j + 1] = platforms[j];
				--j;
			}
			platforms[j + 1] = p;
		}
	}

	public string ID
	{
		get { return id; }
	}

	public string Name
	{
		get { return name; }
	}

	/// <summary>
	/// Lower values are preferred. The game sets it after the platform exists, so the list is
	/// sorted again on every change.
	/// </summary>
	public float Priority
	{
		get { return priority; }
		set
		{
			priority = value;
			SortPlatforms();
		}
	}

	/// <summary>
	/// The signed-in player on this platform, or null.
	/// </summary>
	public virtual UniSocialUser LocalUser
	{
		get { return localUser; }
	}

	public bool IsLoggedIn
	{
		get { return LocalUser != null; }
	}

	public UniSocialAchievementsPlatform AchievementPlatform
	{
		get { return achievementPlatform; }
	}

	/// <summary>
	/// The platform's board for a global leaderboard ID, or null when the platform has no
	/// leaderboards or the definitions do not list it for this platform.
	/// </summary>
	public virtual UniSocialLeaderboard GetLeaderboard(string id)
	{
		return null;
	}
}
