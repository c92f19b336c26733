/*
 * Counts hoops that are jumped through, jumped over or knocked over. hoopChallengeType picks which
 * LevelRingOfFire event counts, and completionType picks how progress is kept. With
 * accumulateOverLifetime the count is saved under "Hoops" and reloaded by UpdateProgress. With the
 * other types the count lives only in memory and is zeroed on restart and at the end of a jump or
 * run. Every hoop event also completes the challenge at once when the count reaches numHoops.
 */
using UnityEngine;

public class ChallengeHoop : ChallengeBase
{
	public enum HoopChallengeType
	{
		jumpThrough,
		jumpOver,
		knockOver
	}

	public HoopChallengeType hoopChallengeType;
	public GoalType completionType;
	public int numHoops;

	private int progress;

	void OnEnable()
	{
		EKPridevelStateAndScoring.onJumpCompleted += JumpCompleted;
		
		LevelRingOfFire.onHoopEntered += HoopEntered;
		LevelRingOfFire.onHoopJumpOver += HoopCleared;
		LevelRingOfFire.onHoopKnockedOver += HoopKnockedOver;
		EKGameState.onRestart += ResetLevel;
		EKGameState.onRunFinished += RunFinished;
	}

	void OnDisable()
	{
		EKPridevelStateAndScoring.onJumpCompleted -= JumpCompleted;

		LevelRingOfFire.onHoopEntered -= HoopEntered;
		LevelRingOfFire.onHoopJumpOver -= HoopCleared;
		LevelRingOfFire.onHoopKnockedOver -= HoopKnockedOver;
		EKGameState.onRestart -= ResetLevel;
		EKGameState.onRunFinished -= RunFinished;
	}

	/// <summary>
	/// For completeInOneLevelAttempt, the count gathered over the whole run is checked here and
	/// then zeroed, so the next run starts from 0.
	/// </summary>
	private void RunFinished(bool success, bool newPB)
	{
		if (completionType == GoalType.completeInOneLevelAttempt)
		{
			if (progress >= numHoops)
				ChallengeCompleted();

			// reset progress
			progress = 0;
		}
	}

	/// <summary>
	/// For completeInOneGo, each landed jump closes a window, and hoops counted since the previous
	/// jump must reach numHoops. For example, 2 hoops in one jump and then 1 in the next does not
	/// reach a target of 3.
	/// </summary>
	private void JumpCompleted(float jumpAirTime, float topHeight, int currentBikeID)
	{
		if (completionType == GoalType.completeInOneGo)
		{
			if (progress >= numHoops)
				ChallengeCompleted();

			// reset progress
			progress = 0;
		}
	}
	
	private void HoopEntered()
	{
		if (HasBeenCompleted() || hoopChallengeType != HoopChallengeType.jumpThrough)
			return;

		progress++;
		ChallengeProgress(true);
		// Only lifetime progress is saved; per-attempt counts stay in memory alone.
		if (completionType == GoalType.accumulateOverLifetime)
			TDPlayerPrefs.SetInt(GetKey("Hoops"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));

		// Reaching the target completes at once in every mode, without waiting for the jump or run
		// to end.
		if (progress >= numHoops)
			ChallengeCompleted();
	}

	private void HoopCleared()
	{
		if (HasBeenCompleted() || hoopChallengeType != HoopChallengeType.jumpOver)
			return;

		progress++;
		ChallengeProgress( true );
		if (completionType == GoalType.accumulateOverLifetime)
			TDPlayerPrefs.SetInt(GetKey("Hoops"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));

		if (progress >= numHoops)
			ChallengeCompleted();
	}

	private void HoopKnockedOver()
	{
		if (HasBeenCompleted() || hoopChallengeType != HoopChallengeType.knockOver)
			return;

		progress++;
		ChallengeProgress( true );
		if (completionType == GoalType.accumulateOverLifetime)
			TDPlayerPrefs.SetInt(GetKey("Hoops"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));

		if (progress >= numHoops)
			ChallengeCompleted();
	}

	/// <summary>
	/// Runs on EKGameState.onRestart; lifetime progress survives it.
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
	progress = TDPlayerPrefs.GetInt(GetKey("Hoops"), 0);
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		challengeProgress = progress;
		target = numHoops;
		if (progress > target)
			challengeProgress = target;
	}

	public override string GetString(bool inGame)
	{
		string challengeString = null;

		switch (hoopChallengeType)
		{
		case HoopChallengeType.jumpThrough:
			if (numHoops == 1)
				challengeString = Language.Get("ChallengeHoopOne");
			else
				challengeString = string.Format(Language.Get("ChallengeHoopMany"), numHoops) + ChallengeBaseExtensions.EndString( completionType, true );
			break;
		case HoopChallengeType.jumpOver:
			if (numHoops == 1)
				challengeString = Language.Get("ChallengeHoopOverOne");
			else
				challengeString = string.Format(Language.Get("ChallengeHoopOverMany"), numHoops) + ChallengeBaseExtensions.EndString( completionType, true );
			break;
		case HoopChallengeType.knockOver:
			if (numHoops == 1)
				challengeString = Language.Get("ChallengeHoopKnockedDownOne");
			else
				challengeString = string.Format(Language.Get("ChallengeHoopKnockedDownMany"), numHoops) + ChallengeBaseExtensions.EndString( completionType, true );
			break;
		}

		// The remaining-count suffix shows in game for every mode, outside the game only for
		// lifetime goals, and never when numHoops is 1.
		if (inGame || (!inGame && completionType == GoalType.accumulateOverLifetime))
		{
			if (numHoops > 1)
				challengeString += GetRemainingString(false);
		}

		return challengeString;
	}

	public override void ClearProgress()
	{
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("Hoops"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );
	}
}
