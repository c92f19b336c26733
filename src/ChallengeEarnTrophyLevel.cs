/*
 * Completes in one step when a trophy of the required tier is awarded on one specific level,
 * optionally limited to one bike and to that bike's upgrade level. It listens to
 * FETrophies.onAwardTrophy only while enabled and keeps no running count. GetProgress therefore
 * reports only 0 or 1, based on HasBeenCompleted. GetString assembles the description from up to
 * three localized parts.
 */
using UnityEngine;

public class ChallengeEarnTrophyLevel : ChallengeBase
{
	public int levelID = 0;
	[Tooltip("Setting the bikeLevel to -1 means any level can be used, level 0 means no upgrades have been applied")]
	public int bikeLevel;
	[Tooltip("Setting the bikeID to -1 means any bike can be used")]
	public int bikeID = 0;
	public LevelDef.Trophies trophyRequired;

	private int progress;
	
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

		// All four checks are made at the moment of the award: the current level's numeric ID, the
		// selected bike, that bike's upgrade level and the trophy tier.
		if (levelID == LevelMgr.CurrentLevel.numericID)
		{
			if (bikeID == -1 || bikeID == EKBikeMgr.SelectedBikeID)
			{
				if (bikeLevel == -1 || bikeLevel == EKBikeMgr.SelectedBike.Level)
				{
					if (trophyRequired == trophy)
					{
						ChallengeProgress(true);
						ChallengeCompleted();
					}
				}
			}
		}
	}
	
public override void UpdateProgress()
{
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		if (HasBeenCompleted())
			challengeProgress = 1f;
		else
			challengeProgress = 0f;
		target = 1f;
	}

	public override string GetString(bool inGame)
	{
		string challengeString = null;
		LevelDef level = LevelMgr.GetLevelByID(levelID);
		switch(trophyRequired)
		{
		case LevelDef.Trophies.Bronze:
			challengeString = string.Format(Language.Get("ChallengeTrophyLevelPart1Bronze"), level.GetFullLevelAndDayName());
			break;
		case LevelDef.Trophies.Silver:
			challengeString = string.Format(Language.Get("ChallengeTrophyLevelBikePart1Silver"), level.GetFullLevelAndDayName());
			break;
		case LevelDef.Trophies.Gold:
			challengeString = string.Format(Language.Get("ChallengeTrophyLevelBikePart1Gold"), level.GetFullLevelAndDayName());
			break;
		}

		// The bike-level clause is only appended inside the bike clause, so bikeLevel is never
		// mentioned when bikeID is -1.
		if( bikeID != -1 ) 
		{
			EKBikeDef bike = EKBikeMgr.GetBikeByID( bikeID );
			challengeString += " "+string.Format(Language.Get("ChallengeTrophyLevelPart2"), bike.Name);

			if( bikeLevel != -1 ) {
				challengeString += " "+string.Format(Language.Get("ChallengeTrophyLevelPart3"), bikeLevel);
			}
		}
		
		return challengeString;
	}

	public override void ClearProgress()
	{
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("EarnTrophy"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );
	}
}
