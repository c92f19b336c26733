/*
 * A challenge that sums horizontal distance over runs and completes once the total reaches
 * distanceToCoverMeters. A run starts at the onStartRun position and ends on a crash or when the
 * bike leaves the screen. The running total is saved to player prefs each time a run ends.
 */
using UnityEngine;

public class ChallengeDistance : ChallengeBase {
	public float distanceToCoverMeters;
	float progress;
	Vector2 runStartPos;

	void OnEnable() {
		EKGameState.onStartRun += RunStarted;
		EKGameState.onBikeOffScreen += RunEnded;
		EKGameState.onCrash += RunEnded;
	}

	void OnDisable() {
		EKGameState.onStartRun -= RunStarted;
		EKGameState.onBikeOffScreen -= RunEnded;
		EKGameState.onCrash -= RunEnded;
	}

	void RunStarted(Vector2 startPos) {
		runStartPos = startPos;
	}

	/// <summary>
	/// Overload for events that also pass a bike id; the id is not used.
	/// </summary>
	void RunEnded(Vector2 endPosition, int currentBikeID) {
		RunEnded(endPosition);
	}

	void RunEnded(Vector2 endPosition) {
		// Only x counts: a start at 10 and an end at 250 adds 240, and ending left of the start
		// subtracts.
		float distance = endPosition.x - runStartPos.x;
		progress += distance;

		TDPlayerPrefs.SetFloat(GetKey("Distance"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));
		if(progress >= distanceToCoverMeters) {
			ChallengeCompleted();
		}
	}

	public override void UpdateProgress() {
		progress = TDPlayerPrefs.GetFloat(GetKey("Distance"));
	}

	public override void GetProgress(out float challengeProgress, out float target) { 
		challengeProgress = progress;
		target = distanceToCoverMeters;
		if(progress > target) {
			challengeProgress = target;
		}
	}

	public override string GetString(bool inGame) {
		string name = string.Format(Language.Get("ChallengeDistance"), distanceToCoverMeters.ToString());
		return name;
	}

	public override void ClearProgress() {
		progress = 0;
		TDPlayerPrefs.SetFloat(GetKey("Distance"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()));
	}
}
