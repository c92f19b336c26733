/*
 * Counts completed loop-the-loops, and completionType decides when the count is checked. For
 * accumulateOverLifetime, each loop is saved under "LoopTheLoops" and completes the challenge on
 * reaching numLoopTheLoops. For completeInOneLevelAttempt and completeInOneGo, the in-memory count
 * is checked only when the run finishes, and it is zeroed then and on restart.
 */
using UnityEngine;

public class ChallengeLoopTheLoop : ChallengeBase
{
	public GoalType completionType;
	public int numLoopTheLoops;

	private int progress;

	void OnEnable()
	{
		LevelLoopTheLoopTrigger.loopTheLoopCompleted += LoopTheLoopCompleted;
		EKGameState.onRestart += ResetLevel;
		EKGameState.onRunFinished += RunFinished;
	}

	void OnDisable()
	{
		LevelLoopTheLoopTrigger.loopTheLoopCompleted -= LoopTheLoopCompleted;
		EKGameState.onRestart -= ResetLevel;
		EKGameState.onRunFinished -= RunFinished;
	}

	private void RunFinished(bool success, bool newPB)
	{
		// Both per-attempt types are judged over the whole run here, so in this class
		// completeInOneGo is checked the same way as a single level attempt.
		if (completionType == GoalType.completeInOneLevelAttempt || completionType == GoalType.completeInOneGo)
		{
			if (progress >= numLoopTheLoops)
				ChallengeCompleted();
			// reset progress
			progress = 0;
		}
	}

	private void LoopTheLoopCompleted()
	{
		if (HasBeenCompleted())
			return;

		// Progress is counted and reported for every mode, but only the lifetime branch saves it
		// or completes on the spot.
		progress++;
		ChallengeProgress(true);
		if (completionType == GoalType.accumulateOverLifetime)
		{
			TDPlayerPrefs.SetInt(GetKey("LoopTheLoops"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));

			if (progress >= numLoopTheLoops)
				ChallengeCompleted();
		}
	}

	/// <summary>
	/// Runs on EKGameState.onRestart; lifetime progress is kept.
	/// </summary>
	private void ResetLevel()
	{
		// reset progress if the player hasn't completed the entire level
		if (completionType != GoalType.accumulateOverLifetime)
			progress = 0;
	}
	
public override void UpdateProgress()
{
 if (completionType == GoalType.accumulateOverLifetime)
	progress = TDPlayerPrefs.GetInt(GetKey("LoopTheLoops"), 0);
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		challengeProgress = progress;
		target = numLoopTheLoops;
		if (progress > target)
			challengeProgress = target;
	}

	public override string GetString(bool inGame)
	{
		string challengeString = null;

		if (numLoopTheLoops == 1)
			challengeString = Language.Get("ChallengeLoopTheLoopOne");
		else
			challengeString = string.Format(Language.Get("ChallengeLoopTheLoopMany"), numLoopTheLoops) + ChallengeBaseExtensions.EndString( completionType, true );

		// The remaining-count suffix appears in game for any mode, outside the game only for
		// lifetime goals, and never for a single loop.
		if (inGame || (!inGame && completionType == GoalType.accumulateOverLifetime))
		{
			if (numLoopTheLoops > 1)
				challengeString += GetRemainingString(false);
		}

		return challengeString;
	}

	public override void ClearProgress()
	{
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("LoopTheLoops"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );
	}
}
