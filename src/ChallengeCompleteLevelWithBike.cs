/*
 * Completes when a run finishes successfully on the chosen level with the chosen bike, and with
 * the chosen outfit and helmet when those are set. The managers' current selections are read at
 * the moment the run finishes.
 */
using UnityEngine;

public class ChallengeCompleteLevelWithBike : ChallengeBase {
	public int bikeID;
	public int levelID;
	[Tooltip("Lave the outfit id as -1 if the player is allows to use any outfitr")]
	public int outfitID = -1;
	[Tooltip("Lave the helmet id as -1 if the player is allows to use any helmet")]
	public int helmetID = -1;

	void OnEnable() {
		EKGameState.onRunFinished += RunCompleted;
	}

	void OnDisable() {
		EKGameState.onRunFinished -= RunCompleted;
	}

	void RunCompleted(bool success, bool newPB) {
		int curOutfit = EKOutfitMgr.CurSelectedOutfitID;
		int curHelmet = EKHelmetMgr.CurSelectedHelmetID;
		int curBike = EKBikeMgr.SelectedBikeID;
		if(success && bikeID == curBike && levelID == LevelMgr.CurSelectedLevelID) {
			// Outfit and helmet ids of -1 accept any selection.
			if(outfitID == -1 || outfitID == curOutfit) {
				if(helmetID == -1 || helmetID == curHelmet) {
					ChallengeProgress();
					ChallengeCompleted();
				}
			}
		}
	}
	
	public override void UpdateProgress() {
	}
	
	/// <summary>
	/// Progress is binary: 1 of 1 once completed, otherwise 0 of 1.
	/// </summary>
	public override void GetProgress(out float challengeProgress, out float target) {
		if(HasBeenCompleted()) {
			challengeProgress = 1;
			target = 1;
		}else {
			challengeProgress = 0;
			target = 1;
		}
	}

	//Complete radicool level temple 2 with cc750
	public override string GetString(bool inGame) {
		string challengeString;
		LevelDef level = LevelMgr.GetLevelByID(levelID);
		EKBikeDef bike = EKBikeMgr.GetBikeByID(bikeID);
		// The text uses the level's full name and the bike's name, then appends outfit and helmet
		// phrases only for ids that are set.
		challengeString = string.Format(Language.Get("ChallengeCompleteLevelWithBike"),level.GetFullLevelAndDayName(), bike.Name);
		if(outfitID != -1) {
			EKOutfitDef outfit = EKOutfitMgr.GetOutfit(outfitID);
			challengeString += string.Format(Language.Get("ChallengeWithOutfit"), outfit.Name);
		}
		if(helmetID != -1) {
			EKHelmetDef helmet = EKHelmetMgr.GetHelmet(helmetID);
			challengeString += string.Format(Language.Get("ChallengeWithHelmet"), helmet.Name);
		}
		return challengeString;
	}

	public override void ClearProgress() {
	}
}
