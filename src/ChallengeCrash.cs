/*
 * A challenge that counts crashes, optionally only with one bike, and completes once the count
 * reaches numCrashes. The count is always saved in player prefs, so it accumulates across runs and
 * is reloaded by UpdateProgress.
 */
using UnityEngine;

public class ChallengeCrash : ChallengeBase {
	public int numCrashes;
	int progress;
	public int bikeID = -1;

	void OnEnable() {
		EKGameState.onCrash += Crashed;
	}

	void OnDisable() {
		EKGameState.onCrash -= Crashed;
	}

	void Crashed(Vector2 crashPos, int crashedBikeID) {
		if(bikeID == -1 || bikeID == crashedBikeID) {
			progress++;
			// Progress is reported without an effect, and the count is saved on every matching
			// crash whatever the completion state.
			ChallengeProgress(false);
			TDPlayerPrefs.SetInt(GetKey("Crashed"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));
			
			if(progress >= numCrashes) {
				ChallengeCompleted();
			}
		}
	}
	
	public override void UpdateProgress() {
		progress = TDPlayerPrefs.GetInt(GetKey("Crashed"));
	}
	
	public override void GetProgress(out float challengeProgress, out float target) {
		challengeProgress = progress;
		target = numCrashes;
		if(progress > target) {
			challengeProgress = target;
		}
	}
	
	public override string GetString(bool inGame) {
		string challengeString = null;
		if(bikeID != -1) {
			EKBikeDef bike = EKBikeMgr.GetBikeByID(bikeID);
			challengeString = string.Format(Language.Get("ChallengeCrashBike"),  bike.Name, numCrashes.ToString());
		}else {
			challengeString = string.Format(Language.Get("ChallengeCrash"), numCrashes.ToString());
		}

		// A single-crash goal shows no remaining count.
		if(numCrashes > 1) {
			challengeString += GetRemainingString();
		}
		return challengeString;
	}
	
	public override void ClearProgress() {
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("Crashed"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));
	}
}
