/*
 * A challenge that completes after enough pickups are collected, counted either per pickup or by
 * summed coin value. Progress resets on restart unless the goal is lifetime. Lifetime progress is
 * saved in player prefs on each pickup and reloaded by UpdateProgress.
 */
using UnityEngine;

public class ChallengeCoins : ChallengeBase {
	public enum TargetType {
		numberOfCoins,
		valueOfCoins
	}
	
	public ChallengeBase.GoalType completionType;
	public TargetType targetType;
	public int coinTarget;
	int progress;

	void OnEnable() {
		LevelPickup.onPickup += PickupCollected;
		EKGameState.onRestart += ResetLevel;
	}

	void OnDisable() {
		LevelPickup.onPickup -= PickupCollected;
		EKGameState.onRestart -= ResetLevel;
	}

	void PickupCollected(int coinValue, int numLevelPickups, Vector3 position) {
		// Pickups after completion are ignored, so progress stops growing.
		if(HasBeenCompleted()) {
			return;
		}

		switch(targetType) {
		case TargetType.numberOfCoins:
			progress++;
			break;
		case TargetType.valueOfCoins:
			progress += coinValue;
			break;
		}

		if(completionType == ChallengeBase.GoalType.accumulateOverLifetime && !HasBeenCompleted()) {
			TDPlayerPrefs.SetInt(GetKey("coins"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));
		}

		// Below target, the fraction is pushed to an achievement: 4 of 10 coins sends 0.4.
		if(progress >= coinTarget) {
			ChallengeCompleted();
		}else {
			SetChallengeProgress((float)progress/coinTarget);
		}
	}

	void ResetLevel() {
		// completeInOneGo and completeInOneLevelAttempt both reset only here, since no per-jump
		// reset is subscribed.
		if(completionType != GoalType.accumulateOverLifetime) {
			progress = 0;
		}
	}

	public override void UpdateProgress() {
		if(completionType == ChallengeBase.GoalType.accumulateOverLifetime) {
			progress = TDPlayerPrefs.GetInt(GetKey("coins"));
		}
	}

	public override void GetProgress(out float challengeProgress, out float target) { 
		challengeProgress = progress;
		target = coinTarget;
		if(progress > target) {
			challengeProgress = target;
		}
	}

	public override string GetString(bool inGame) {
		string name;
		if(targetType == TargetType.numberOfCoins) {
			// A one-coin target uses its own wording and shows no remaining count.
			if(coinTarget == 1) {
				name = Language.Get("ChallengeCoinOne") + completionType.EndString();
			}else {
				name = string.Format(Language.Get("ChallengeCoinMultiple"), coinTarget.ToString()) + completionType.EndString();
				// The remaining count shows in game, or outside it only for lifetime goals.
				if(inGame || (!inGame && completionType == ChallengeBase.GoalType.accumulateOverLifetime)) {
					name += GetRemainingString();
				}
			}
		}else {
			name = string.Format(Language.Get("ChallengeCoinMultipleValue"), coinTarget.ToString()) + completionType.EndString();
			if(inGame || (!inGame && completionType == ChallengeBase.GoalType.accumulateOverLifetime)) {
				name += GetRemainingString();
			}
		}
		
		return name;
	}

	public override void ClearProgress() {
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("coins"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));
	}
}
