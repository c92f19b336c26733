using UnityEngine;

/// <summary>
/// The Google Play platform, over Stan's Assets' GooglePlayManager. It has achievements but no
/// leaderboards. Its player is known once a sign-in started by Login succeeds.
/// </summary>
public class UniSocialGooglePlay : UniSocialPlatform
{
	static UniSocialGooglePlay instance = null;

	public static UniSocialGooglePlay Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UniSocialGooglePlay();
				Register(instance);
			}
			return instance;
		}
	}

	// True from Login until the service answers, so a second Login does not start another
	// sign-in.
	bool connecting = false;

	/// <summary>
	/// Subscribes for the life of the process, like the achievements part; the platform is never
	/// destroyed.
	/// </summary>
	UniSocialGooglePlay() : base("gp", "Google Play")
	{
		achievementPlatform = new UniSocialAchievementsGP(this);
		GooglePlayManager.ActionConnectionResult += OnConnectionResult;
	}

	/// <summary>
	/// Starts a sign-in. The answer comes later through the manager, so the game goes on without
	/// a player meanwhile, and for good if the sign-in fails. Does nothing while signed in or
	/// while a sign-in is under way.
	/// </summary>
	public void Login()
	{
		if (IsLoggedIn || connecting)
		{
			return;
		}

		connecting = true;
		SA_Singleton<GooglePlayManager>.instance.Connect();
	}

	/// <summary>
	/// On success the player becomes the local user and the service's achievements are loaded;
	/// their arrival makes the achievements part read the progress again.
	/// </summary>
	void OnConnectionResult(GooglePlayResult result)
	{
		connecting = false;
		if (!result.isSuccess)
		{
			Debug.Log("Google Play sign-in failed");
			return;
		}

		// Leaderboard entries sort by name, so a missing one is made empty rather than null.
		GooglePlayManager manager = SA_Singleton<GooglePlayManager>.instance;
		localUser = new UniSocialUser(this, manager.playerId, manager.playerName == null ? "" : manager.playerName);
		Debug.Log("Google Play signed in " + localUser.name);
		manager.LoadAchievements();
	}
}
