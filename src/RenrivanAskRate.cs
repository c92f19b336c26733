/*
 * Decides whether a rate prompt may be shown, puts it to the player and stores the answer in
 * TDPlayerPrefs.
 */
using UnityEngine;

public class RenrivanAskRate
{
	static bool asking;
	static string versionID = "0";
	static string bundleID = "com.almetro.ixrotrofree";

	public static bool  AskForRatings()
	{
		// Being offline, a prompt already open, the never-ask flag or having rated the current
		// versionID each ends the check early.
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;

		if (asking) return true;

		int neverAsk = TDPlayerPrefs.GetInt("NeverAskToRateAgain", 0);
		if (neverAsk == 1)
			return false;

		string ratedVersion = TDPlayerPrefs.GetString("RatedVersion", string.Empty);
		if (ratedVersion.CompareTo(versionID) == 0)
			return false;

		// The question comes every AskEvery times the game asks, and the count starts again.
		int asked = TDPlayerPrefs.GetInt("AskedToRate", 0) + 1;
		asking = asked >= TDPlayerPrefs.GetInt("AskEvery", 50);
		TDPlayerPrefs.SetInt("AskedToRate", asking ? 0 : asked, TDPlayerPrefsSyncType.MostRecent);
		if (asking)
			UIQuestionCharacter.Ask(Language.Get("RateThisApp"), Language.Get("ButtonNever"), UIQuestionCharacter.ButtonIcon.none, Language.Get("ButtonRate"), UIQuestionCharacter.ButtonIcon.none,
				Language.Get("ButtonLater"), UIQuestionCharacter.ButtonIcon.none, delegate(int answer) { RateThisAppAnswer(answer, null); });
		return asking;
	}

	static void RateThisAppAnswer(int answer, object userData)
	{
		asking = false;
		// Answer 2 rates and resets AskEvery to 50, 1 sets never-ask, and any other answer doubles
		// AskEvery, giving 100, then 200.
		switch (answer)
		{
		default:
			// Default to 50 but double each time you get "Later"
			TDPlayerPrefs.SetInt("AskEvery", TDPlayerPrefs.GetInt("AskEvery", 50) * 2, TDPlayerPrefsSyncType.MostRecent);
			break;
		case 2:
			DoRate();
			// Reset the ask every. In case we are brought back for some reason.
			TDPlayerPrefs.SetInt("AskEvery", 50, TDPlayerPrefsSyncType.MostRecent);
			break;
		case 1:
			TDPlayerPrefs.SetInt("NeverAskToRateAgain", 1, TDPlayerPrefsSyncType.Largest);
			break;
		}
	}

	public static void DoRate()
	{
		// Storing versionID makes AskForRatings stop asking until versionID changes.
		TDPlayerPrefs.SetString("RatedVersion", versionID, TDPlayerPrefsSyncType.Largest);
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleID);
	}
}
