/*
 * Classifies each attempt at the level's main jump as an undershoot, a landed jump or an
 * overshoot. It counts the attempts of the kind chosen by jumpChallengeType, optionally only with
 * bike bikeID. Per-run flags are set by the jump start, jump end, landing, crash and end-ramp
 * events, and Restart clears them. jumpCompleted ensures each run is classified at most once.
 * Matching outcomes add to a total saved under "MainJump", which completes the challenge when it
 * reaches numTimes.
 */
using UnityEngine;

public class ChallengeMainJump : ChallengeBase
{
	public enum JumpChalllengeType
	{
		undershootJump,
		landSuccessfully,
		overshootJump
	}
	
	public JumpChalllengeType jumpChallengeType;
	public int numTimes;

	/// <summary>
	/// With -1 any bike is allowed; the selected bike is checked when progress is added, not when
	/// the jump started.
	/// </summary>
	public int bikeID = -1;

	private int progress;

	/// <summary>
	/// Per-run flags that only Restart clears; once jumpCompleted is set, no further outcome counts
	/// until the next restart.
	/// </summary>
	private bool startedJump;
	private bool endJumpReached;
	private bool jumpLanded;
	private bool crashed;
	private bool jumpCompleted;


	void OnEnable()
	{
		EKGameState.onRestart += Restart;

		EKPridevelStateAndScoring.onJumpCompleted += JumpLanded;
		EKGameState.onStartJumpReached += StartJump;
		EKGameState.onEndJumpReached += EndJumpReached;
		EKGameState.onCrash += Crashed;
		LevelMarker.endRampReached += EndRunMarkerReached;
	}

	void OnDisable()
	{
		EKGameState.onRestart -= Restart;

		EKPridevelStateAndScoring.onJumpCompleted -= JumpLanded;
		EKGameState.onStartJumpReached -= StartJump;
		EKGameState.onEndJumpReached -= EndJumpReached;
		EKGameState.onCrash -= Crashed;
		LevelMarker.endRampReached -= EndRunMarkerReached;
	}

	private void Restart()
	{
		startedJump = false;
		crashed = false;
		endJumpReached = false;
		jumpCompleted = false;
		jumpLanded = false;
	}

	private void StartJump(Vector3 startPos)
	{
		startedJump = true;
	}

	private void EndJumpReached(Vector3 endPos)
	{
		// The end of the jump is only recorded if the bike had not crashed before reaching it.
		if (!crashed)
			endJumpReached = true;
	}

	private void JumpLanded(float timeInAir, float topHeight, int currentBikeID)
	{
		// Landings with less than 0.1 s of air time are ignored, so short hops neither set
		// jumpLanded nor trigger the undershoot check.
		if (timeInAir < 0.1f)
			return;

		if (startedJump && !crashed)
			jumpLanded = true;
		// A landing after take-off, but before the end-of-jump point was reached, counts as an
		// undershoot.
		if (HasUndershotJump())
			UndershotJump();
	}

	private void Crashed(Vector2 crashPos, int crashedBikeID)
	{
		crashed = true;
		// A crash after take-off without reaching the jump's end also counts as an undershoot. A
		// crash after the end was reached leaves the run unclassified, because EndRunMarkerReached
		// then returns early.
		if (HasUndershotJump())
			UndershotJump();
	}

	private void EndRunMarkerReached(Vector2 bikePosition)
	{
		if (crashed || jumpCompleted)
			return;

		// At the end ramp, an unlanded jump counts as an overshoot and a landed one as a success;
		// without a recorded take-off, nothing is counted.
		if (startedJump && !jumpLanded)
			OvershotJump();
		else if (startedJump && jumpLanded)
			SuccessfulJump();
	}

	// checks if the player just didn't land anywhere near the first ramp
	private bool HasUndershotJump()
	{
		if (startedJump && !endJumpReached)
		{
			return true;
		}

		return false;
	}

	private void UndershotJump()
	{
		if (!jumpCompleted)
		{
			// The run is marked as classified even when the type doesn't match, so a later event
			// in the same run can't count a different outcome.
			jumpCompleted = true;
			if (jumpChallengeType == JumpChalllengeType.undershootJump)
			{
				Debug.Log("undershot the jump");
				IncreaseProgress();
			}
		}
	}

	private void OvershotJump()
	{
		if (!jumpCompleted)
		{
			jumpCompleted = true;
			if (jumpChallengeType == JumpChalllengeType.overshootJump)
			{
				Debug.Log("overshot the jump");
				IncreaseProgress();
			}
		}
	}

	private void SuccessfulJump()
	{
		if (!jumpCompleted)
		{
			jumpCompleted = true;
			if (jumpChallengeType == JumpChalllengeType.landSuccessfully)
			{
				Debug.Log("successful jump");
				IncreaseProgress();
			}
		}
	}

	private void IncreaseProgress()
	{
		if (HasBeenCompleted())
			return;

		if (bikeID == -1 || bikeID == EKBikeMgr.SelectedBikeID)
		{
			progress++;
			ChallengeProgress(false);
			// The total is saved after each counted attempt, with the completion count passed as
			// the sync version.
			TDPlayerPrefs.SetInt(GetKey("MainJump"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );
			if (progress >= numTimes)
				ChallengeCompleted();
		}
	}

	public override void UpdateProgress()
	{
		progress = TDPlayerPrefs.GetInt(GetKey("MainJump"), 0);
	}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		challengeProgress = progress;
		target = numTimes;
		if (progress > target)
			challengeProgress = target;
	}

	public override string GetString(bool inGame)
	{
		string challengeString;
		string jumpTypeString;
		switch (jumpChallengeType)
		{
		case JumpChalllengeType.undershootJump:
			jumpTypeString = Language.Get("ChallengeUndershootJump");
			break;
		case JumpChalllengeType.landSuccessfully:
			jumpTypeString = Language.Get("ChallengeCompleteJump");
			break;
		case JumpChalllengeType.overshootJump:
			jumpTypeString = Language.Get("ChallengeOvershootJump");
			break;
		default:
			return null;
		}

		if (bikeID != -1)
		{
			EKBikeDef bike = EKBikeMgr.GetBikeByID(bikeID);

			// A single-attempt target uses wording without a count or remaining-count suffix;
			// larger targets include both.
			if (numTimes == 1)
			{
				return string.Format(Language.Get("ChallengeJumpOnceWithBike"), jumpTypeString, bike.Name);
			}
			else
			{
				return string.Format(Language.Get("ChallengeJumpManyWithBike"), jumpTypeString, numTimes.ToString(), bike.Name) + GetRemainingString(false);
			}
		}
		else
		{
			if (numTimes == 1)
			{
				return string.Format(Language.Get("ChallengeJumpOnce"), jumpTypeString);
			}
			else
			{
				return string.Format(Language.Get("ChallengeJumpMany"), jumpTypeString, numTimes.ToString()) + GetRemainingString(false);
			}
		}
	}

	public override void ClearProgress()
	{
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("MainJump"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );
	}
}
