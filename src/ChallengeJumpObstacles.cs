/*
 * Counts jump obstacles of one type (obstacles) that are cleared with an allowed bike. Each
 * LevelDef.onObstaclesCleared event adds the number it reports to a total saved under
 * "ClearObstacles". The challenge completes as soon as the total reaches numObstacles.
 * UpdateProgress reloads the saved total, GetProgress caps it at the target, and GetString names
 * the obstacle type and, when one is set, the bike.
 */
using UnityEngine;

public class ChallengeJumpObstacles : ChallengeBase
{
	public JumpObstacles.JumpObstacleType obstacles;
	public int numObstacles;
	private int progress;


	[Tooltip("Leave the bike id as -1 if the player is allows to use any bike")]
	public int bikeID = -1;

	void OnEnable()
	{
		LevelDef.onObstaclesCleared += ObstaclesCleared;
	}

	void OnDisable()
	{
		LevelDef.onObstaclesCleared -= ObstaclesCleared;
	}

	private void ObstaclesCleared(JumpObstacles.JumpObstacleType obstaclesCleared, int numObstaclesCleared)
	{
		if (HasBeenCompleted())
			return;

	    // Events for other obstacle types are ignored before the bike is even checked.
	    if (obstaclesCleared == obstacles)
	    {
			int currentBikeID = EKBikeMgr.SelectedBikeID;
			if (bikeID == -1 || bikeID == currentBikeID)
			{
		    	// Adds the event's batch size rather than 1, so one event can overshoot: with
		    	// progress 3, a batch of 4 and a target of 5, progress becomes 7 and the challenge
		    	// completes.
		    	progress += numObstaclesCleared;
				ChallengeProgress( true );
		    	TDPlayerPrefs.SetInt(GetKey("ClearObstacles"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );

		    	if (progress >= numObstacles)
					ChallengeCompleted();
	    	}
		}
	}
	
public override void UpdateProgress()
{
	progress = TDPlayerPrefs.GetInt(GetKey("ClearObstacles"), 0);
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		challengeProgress = progress;
		target = numObstacles;
		if (progress > target)
			challengeProgress = target;
	}

	public override string GetString(bool inGame)
	{
		string challengeString;
		string obstacleString = null;
		// An obstacle type not listed here leaves obstacleString null, which string.Format renders
		// as empty text.
		switch (obstacles)
		{
		case JumpObstacles.JumpObstacleType.snakesBoxes:
			obstacleString = Language.Get("TitleSnakes");
			break;
		case JumpObstacles.JumpObstacleType.lions:
			obstacleString = Language.Get("TitleLions");
			break;
		case JumpObstacles.JumpObstacleType.cars:
			obstacleString = Language.Get("TitleCars");
			break;
		case JumpObstacles.JumpObstacleType.buses:
			obstacleString = Language.Get("TitleBuses");
			break;
		case JumpObstacles.JumpObstacleType.trucks:
			obstacleString = Language.Get("TitleTrucks");
			break;
		case JumpObstacles.JumpObstacleType.canyon:
			obstacleString = Language.Get("TitleCanyons");
			break;
		case JumpObstacles.JumpObstacleType.sharks:
			obstacleString = Language.Get("TitleSharks");
			break;
		case JumpObstacles.JumpObstacleType.fountain:
			obstacleString = Language.Get("TitleFountains");
			break;
		}

		if (bikeID == -1)
		{
			challengeString = string.Format(Language.Get("ChallengeObstacles"), numObstacles.ToString(), obstacleString );
		}
		else
		{
			EKBikeDef bike = EKBikeMgr.GetBikeByID( bikeID );
			challengeString = string.Format(Language.Get("ChallengeObstaclesWithBike"), numObstacles.ToString(), obstacleString, bike.Name );
		}

		// The remaining-count suffix is appended for every target, including 1.
		return challengeString + GetRemainingString(false);
	}

	public override void ClearProgress()
	{
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("ClearObstacles"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );
	}
}
