using System;

/// <summary>
/// The entry point of the game's social layer. It brings up the platforms and holds what they
/// share: the game's own way of asking the player a question, and the captions of its buttons.
/// </summary>
public static class UniSocial
{
	// Captions of the buttons on questions the platforms ask. The game replaces them with its
	// localised words once Language is ready.
	public static string cancel = "Cancel";
	public static string ok = "OK";

	// The game's dialog: title, message, button captions, and the answer as the 1-based index of
	// the button pressed (UIQuestion numbers its buttons from 1).
	static Action<string, string, string[], Action<int>> ask2Function = null;

	/// <summary>
	/// Creates every platform this build has, so the platform IDs named in the achievement and
	/// leaderboard definitions resolve as soon as those load. Calling it again does nothing new,
	/// because each platform is a single instance.
	/// </summary>
	public static void Initialize()
	{
		UniSocialPlatform combined = UniSocialCombined.Instance;
		UniSocialPlatform googlePlay = UniSocialGooglePlay.Instance;
		UniSocialPlatform facebook = UniSocialFacebook.Instance;
		UnityEngine.Debug.Log("UniSocial platforms: " + combined.Name + ", " + googlePlay.Name + ", " + facebook.Name);
	}

	public static void SetAsk2Function(Action<string, string, string[], Action<int>> function)
	{
		ask2Function = function;
	}

	/// <summary>
	/// Asks the player with the cancel and ok buttons; onAnswer gets true for ok. With no dialog
	/// set, the answer is cancel, so nothing is done that the player did not agree to.
	/// </summary>
	public static void AskOkCancel(string title, string message, Action<bool> onAnswer)
	{
		if (ask2Function == null)
		{
			onAnswer(false);
			return;
		}

		ask2Function(title, message, new string[] { cancel, ok },
			delegate(int answer)
			{
				// ok is the second button.
				onAnswer(answer == 2);
			});
	}
}
