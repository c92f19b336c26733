/// <summary>
/// All the other platforms seen as one. Combined leaderboards name it as their platform, and its
/// player is the one signed in on the most preferred platform. It has no boards or achievements of
/// its own; its ID "co" tells the combined leaderboards to skip it.
/// </summary>
public class UniSocialCombined : UniSocialPlatform
{
	static UniSocialCombined instance = null;

	public static UniSocialCombined Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UniSocialCombined();
				Register(instance);
			}
			return instance;
		}
	}

	UniSocialCombined() : base("co", "Combined")
	{
	}

	/// <summary>
	/// The player of the first signed-in platform in priority order, or null when none is.
	/// </summary>
	public override UniSocialUser LocalUser
	{
		get
		{
			for (int i = 0; i < Count; ++i)
			{
				UniSocialPlatform p = Platforms[i];
				if (p != this && p.LocalUser != null)
				{
					return p.LocalUser;
				}
			}
			return null;
		}
	}
}
