/*
 * Counts trophies of one tier (trophyRequired) that are awarded while an allowed bike is selected.
 * The count is saved under the "EarnTrophy" key, and the challenge completes once the count
 * reaches numTrophies. WonTrophy runs from the FETrophies.onAwardTrophy event, which is subscribed
 * only while the component is enabled. UpdateProgress reloads the saved count, GetProgress reports
 * it capped at the target, and GetString builds the localized description.
 */
using UnityEngine;

public class ChallengeEarnTrophy : ChallengeBase
{
	public LevelDef.Trophies trophyRequired;
	/// <summary>
	/// Number of matching trophies needed; GetString uses the plural title and appends the
	/// remaining-count text only when this is above 1.
	/// </summary>
	public int numTrophies;
	
	private int progress;
	
	
	[Tooltip("Setting the bikeID to -1 means any bike can be used")]
	public int bikeID = -1;


	void OnEnable()
	{
		FETrophies.onAwardTrophy += WonTrophy;
	}

	void OnDisable()
	{
		FETrophies.onAwardTrophy -= WonTrophy;
	}

	private void WonTrophy(LevelDef.Trophies trophy)
	{
		if (HasBeenCompleted())
			return;

		// With -1 any bike qualifies; otherwise the bike selected at the moment the trophy is
		// awarded must match.
		if (bikeID == -1 || bikeID == EKBikeMgr.SelectedBikeID)
		{
		    if (trophyRequired == trophy)
		    {
				progress++;
				ChallengeProgress( true );
				// The count is saved right after each increment, with the challenge's completion
				// count passed as the version for the LargestVersioned sync.
				TDPlayerPrefs.SetInt(GetKey("EarnTrophy"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );

				if (progress >= numTrophies)
					ChallengeCompleted();
		    }
		}
	}
	
public override void UpdateProgress()
{
	progress = TDPlayerPrefs.GetInt(GetKey("EarnTrophy"), 0);
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		challengeProgress = progress;
		target = numTrophies;
		// Caps the reported value: 7 trophies against a target of 5 reports 5 of 5.
		if (progress > target)
			challengeProgress = target;
	}

	public override string GetString(bool inGame)
	{
		string countText;
		string trophyText;
		if (numTrophies > 1)
		{
			countText = GetRemainingString(false);
			trophyText = Language.Get("Title_Trophies");
		}
		else
		{
			countText = string.Empty;
			trophyText = Language.Get("Title_Trophy");
		}

		if (bikeID != -1)
		{
			EKBikeDef bike = EKBikeMgr.GetBikeByID(bikeID);

			switch (trophyRequired)
			{
			case LevelDef.Trophies.Bronze:
				return string.Format(Language.Get("ChallengeTrophyBronzeBike"), numTrophies.ToString(), trophyText, bike.Name) + countText;
			case LevelDef.Trophies.Silver:
				return string.Format(Language.Get("ChallengeTrophySilverBike"), numTrophies.ToString(), trophyText, bike.Name) + countText;
			case LevelDef.Trophies.Gold:
				return string.Format(Language.Get("ChallengeTrophyGoldBike"), numTrophies.ToString(), trophyText, bike.Name) + countText;
			}
		}

		// A bike-specific challenge whose tier matched none of the bike cases falls through to
		// this generic wording; null is returned only when no case here matches either.
		switch (trophyRequired)
		{
		case LevelDef.Trophies.Bronze:
			return string.Format(Language.Get("ChallengeTrophyBronze"), numTrophies.ToString(), trophyText) + countText;
		case LevelDef.Trophies.Silver:
			return string.Format(Language.Get("ChallengeTrophySilver"), numTrophies.ToString(), trophyText) + countText;
		case LevelDef.Trophies.Gold:
			return string.Format(Language.Get("ChallengeTrophyGold"), numTrophies.ToString(), trophyText) + countText;
		}

		return null;
	}

	public override void ClearProgress()
	{
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("EarnTrophy"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );
	}
}
