/*
 * Completes when a run succeeds with a new personal best on a level that already had a best time
 * when the run started.
 */
using UnityEngine;

public class ChallengeBeatPB : ChallengeBase {
	bool pbSet = false;
	void OnEnable() {
		EKGameState.onStartRun += StartRun;
		EKGameState.onRunFinished += RunCompleted;
	}

	void OnDisable() {
		EKGameState.onStartRun -= StartRun;
		EKGameState.onRunFinished -= RunCompleted;
	}

	void StartRun(Vector2 startPos) {
		LevelDef level = LevelMgr.CurrentLevel;
		// A first clear has no earlier best to beat, so it leaves pbSet false.
		if(level != null && level.BestTime > 0) {
			pbSet = true;
		}else {
			pbSet = false;
		}
	}

	void RunCompleted(bool success, bool newPB) {
		if(success && pbSet && newPB) {
			ChallengeProgress();
			ChallengeCompleted();
		}
	}

	
	public override void UpdateProgress() {
	}
	
	/// <summary>
	/// Progress is binary: 1 of 1 once completed, otherwise 0.
	/// </summary>
	public override void GetProgress(out float challengeProgress, out float target) {
		if(HasBeenCompleted()) {
			challengeProgress = 1.0f;
		}else {
			challengeProgress = 0.0f;
		}
		target = 1.0f;
	}

	public override string GetString(bool inGame) {
		return Language.Get("ChallengeBeatPB");
	}

	public override void ClearProgress() {
	}
}
