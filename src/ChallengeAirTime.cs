/*
 * A challenge that completes once enough airborne time has been counted, optionally only on one
 * bike. Air-time ticks add to progress, while finished jumps and restarts reset it according to
 * the goal type. Lifetime progress is stored in player prefs under this challenge's key and
 * reloaded by UpdateProgress.
 */
using UnityEngine;

public class ChallengeAirTime : ChallengeBase {
	public ChallengeBase.GoalType completionType; 
	public float airTime;
	float progress;
	public int bikeID = -1;

	void OnEnable() {
		EKPridevelStateAndScoring.onJumpCompleted += JumpCompleted;
		EKPridevelStateAndScoring.onUpdateAirTime += UpdateAirTime;
		EKGameState.onRestart += ResetLevel;
	}

	void OnDisable() {
		EKPridevelStateAndScoring.onJumpCompleted -= JumpCompleted;
		EKPridevelStateAndScoring.onUpdateAirTime -= UpdateAirTime;
		EKGameState.onRestart -= ResetLevel;
	}

	void UpdateAirTime(float deltaTime, int currentBikeID) {
		// A bikeID of -1 accepts every bike.
		if(bikeID == -1 || bikeID == currentBikeID) {
			progress = IncreaseFloatProgress(progress, deltaTime);

			// Progress is saved only for lifetime goals and only until completion; other goal
			// types keep it in memory.
			if(completionType == GoalType.accumulateOverLifetime && !HasBeenCompleted()) {
				TDPlayerPrefs.SetFloat(GetKey("AirTime"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));
			}

			if( progress >= airTime) {
				ChallengeCompleted();
			}
		}
	}

	void JumpCompleted(float jumpAirTime, float topHeight, int currentBikeID) {
		// For completeInOneGo only the current jump counts, so each finished jump starts again
		// from zero.
		if(completionType == GoalType.completeInOneGo) {
			progress = 0;
		}
	}

	void ResetLevel() {
		if(completionType == GoalType.completeInOneLevelAttempt  || completionType == GoalType.completeInOneGo) {
			progress = 0;
		}
	}

	public override void UpdateProgress() {
		if(completionType == GoalType.accumulateOverLifetime) {
			progress = TDPlayerPrefs.GetFloat(GetKey("AirTime"));
		}
	}

	public override void GetProgress(out float challengeProgress, out float target) {
		challengeProgress = progress;
		target = airTime;
		if(progress > target) {
			challengeProgress = target;
		}
	}

	public override string GetString(bool inGame) {
		string challengeString = null;
		if(bikeID != -1) {
			challengeString = string.Format(Language.Get("ChallengeAirTime"), airTime.ToString()) + completionType.EndString() + " " + GetBikeString(bikeID);
		}else {
			challengeString = string.Format(Language.Get("ChallengeAirTime"), airTime.ToString()) + completionType.EndString();
		}

		// Remaining time shows in game, or out of game only for lifetime goals, and is rounded up
		// to a whole number; a one-second target shows none.
		if(inGame || (!inGame && completionType == GoalType.accumulateOverLifetime)) {
			if(airTime != 1.0f) {
				challengeString += GetRemainingString(true);
			}
		}
		return challengeString;
	}

	public override void ClearProgress() {
		progress = 0;
		TDPlayerPrefs.SetFloat(GetKey("AirTime"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));
	}
}
