/*
 * Abstract base for challenges and achievements: each subclass listens to game events, tracks
 * progress and reports completion through the shared methods here. Components without an
 * EKHelmetDef join a static list with a unique id and complete through ChallengeMgr. Components
 * with one act as achievements and complete by setting the helmet's progress to 1.
 * UpdateCompletedState reloads the completed state, then the subclass reloads its saved progress,
 * while static game-state events toggle whether progress effects may be shown.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ChallengeAvailability))]
[ExecuteInEditMode]
public abstract class ChallengeBase : MonoBehaviour, IComparable {
	public enum GoalDifficulty {
		easy,
		medium,
		hard
	}

	public enum BikeFamily {
		cc250,
		cc650,
		cc750,
		stratocycle,
		none
	}

	public enum GoalType {
		completeInOneGo, 		  //progress is reset after each jump and on restart
		completeInOneLevelAttempt,//progress is reset on restart
		accumulateOverLifetime    //this will accumulate over your lifetime
	}

	/// <summary>
	/// Raised on each progress step, with whether an effect should be shown.
	/// </summary>
	public static Action<bool> onChallengeProgress;
	public static Action<bool> onChallengeCompleted;

	[SerializeField] private int challengeID = -1;
	//if the complete style can only happen once (such as completeInOneGo) should the challenge only be completed once?
	public bool canBeRepeated = true;
	public GoalDifficulty difficulty;
	public Sprite icon;
	/// <summary>
	/// Set once on completion or reloaded in UpdateCompletedState; while true it blocks further
	/// progress reports.
	/// </summary>
	private bool challengeCompleted = false;
	protected EKHelmetDef achievement;
	/// <summary>
	/// Player-prefs key, cached by GetKey until keySet is cleared.
	/// </summary>
	string challengeKey;
	bool keySet = false;
	ChallengeSubList.ChallengeClass challengeClass;
	ChallengeAvailability[] availability;
	static string toGoNBSP = string.Empty;

	public abstract void GetProgress(out float challengeProgress, out float target);
	public abstract string GetString(bool inGame);
	public abstract void UpdateProgress();
	public abstract void ClearProgress();

	void Awake() {
		// The format is fetched once and shared by all instances through the static field.
		if(toGoNBSP.Length == 0) {
			//non breaking space for indicator displaying remaining time
			toGoNBSP = Language.Get("ChallengeToGo").Replace(' ', '\u00A0');
		}

		achievement = GetComponent<EKHelmetDef>();

		//if it's not an achievement give it a unique ID
		if(achievement == null) {
			//if it already has an ID
			if(challengeID != -1) {
				//make sure the ID isn't duplicated somewhere else
				for(int i = 0; i < challengeList.Count; i++) {
					if(challengeList[i].GetID() == challengeID) {
						challengeID = -1;
					}
				}
			}

			int newChallengeID = 0;
			//if it doesn't have an ID
			if(challengeID == -1) {
				//make sure the ID isn't in use
				for(int i = 0; i < challengeList.Count; i++) {
					if(challengeList[i] != null && challengeList[i].GetID() == newChallengeID) {
						newChallengeID++;
						i = -1;
					}
				}
				challengeID = newChallengeID;
			}
			challengeList.Add(this);

			// Expects a parent transform; if the parent has no ChallengeSubList, the class stays
			// at its default.
			ChallengeSubList parentSubList = transform.parent.GetComponent<ChallengeSubList>();
			if(parentSubList != null) {
				challengeClass = parentSubList.challengeArea;
			}

			availability = GetComponents<ChallengeAvailability>();
		}else {
			// Achievements use the max class and skip the id list, so they never receive generated
			// ids.
			challengeClass = ChallengeSubList.ChallengeClass.max;

			//in case we need to update it
			UniSocialAchievements.onAchievmentDataReceived += UpdateCompletedState;
			UpdateCompletedState();
		}

		// These are static events that outlive this object, hence the matching removals in
		// OnDestroy.
		EKGameState.onRestart += Restart;
		EKGameState.onCrashFinished += Crashed;
		EKGameState.onEndRunGrounded += EndRun;
	}

	void OnDestroy() {
		if(achievement == null) {
			challengeList.Remove(this);
		}

		EKGameState.onRestart -= Restart;
		EKGameState.onCrashFinished -= Crashed;
		EKGameState.onEndRunGrounded -= EndRun;
		UniSocialAchievements.onAchievmentDataReceived -= UpdateCompletedState;
	}

	/// <summary>
	/// Orders challenges by descending world y. With this at y 2 and the other at y 1 the result is
	/// -100000, so the higher one sorts first; gaps under about 0.000005 round to 0 and count as
	/// equal.
	/// </summary>
	public int CompareTo(object obj) {
		if(obj is ChallengeBase) {
			ChallengeBase other = obj as ChallengeBase;
			return Mathf.RoundToInt((transform.position.y - other.transform.position.y) * -100000f);
		}
		throw new ArgumentException("Object is not an ChallengeBase.");
	}

	public int GetID() {
		return challengeID;
	}

	/// <summary>
	/// Builds the key once: challenge id 7 with type "Coins" gives "Challenge7Coins". The first
	/// type passed is cached, so later calls with another type still return the first key.
	/// </summary>
	protected string GetKey(string challengeType) {
		if(keySet) {
			return challengeKey;
		}else if(achievement != null) {
			challengeKey = "Achievement" + achievement.Id + challengeType;
		}else {
			challengeKey = "Challenge" + challengeID + challengeType;
		}
		keySet = true;
		return challengeKey;
	}

	public void CompleteChallengeDebug() {
		Debug.LogError("CompleteChallengeDebug should not be called in game.");
	}

	/// <summary>
	/// Unlike ChallengeProgress, this sends the given fraction directly and raises no progress
	/// event.
	/// </summary>
	protected void SetChallengeProgress(float progress) {
		if(!challengeCompleted && achievement != null) {
			achievement.SetProgress(progress);
		}
	}

	protected void ChallengeProgress(bool showEffect = true) {
		if(challengeCompleted) {
			return;
		}

		// Achievements receive progress over target, so 3 of 10 sends 0.3.
		if(achievement) {
			float progress;
			float target;
			GetProgress(out progress, out target);
			achievement.SetProgress(progress/target);
		}

		if(onChallengeProgress != null) {
			// Effects stay suppressed from the end of a run until the next restart.
			if(!effectsAvailable) {
				showEffect = false;
			}
			onChallengeProgress(showEffect);
		}
	}

	static public bool effectsAvailable = false;
	/// <summary>
	/// Reports progress only when the whole-number part changes, or with longDistance the tens
	/// part. 2.8 plus 0.3 reaches 3.1 and reports; 19.5 plus 1 reaches 20.5 and reports; 21 plus 5
	/// does not. Returns the new sum for the caller to store.
	/// </summary>
	protected float IncreaseFloatProgress(float progress, float increase, bool longDistance = false, bool canShowEffect = true) {
		if(longDistance) {
			if(((int)progress)/10 != (int)((progress + increase)/10f)) {
				ChallengeProgress(canShowEffect);
			}
		}else {
			if(((int)progress) != (int)(progress + increase)) {
				ChallengeProgress(canShowEffect);
			}
		}

		progress += increase;
		return progress;
	}

	/// <summary>
	/// Only the first call records completion; later calls do nothing.
	/// </summary>
	public void ChallengeCompleted() {
		if(!challengeCompleted) {
			challengeCompleted = true;
			if(achievement != null) {
				achievement.SetProgress(1.0f); //should unlock it
			}else {
				ChallengeMgr.SetChallengeCompleted(challengeID);
			}
		}
	}

	public bool HasBeenCompleted() {
		return challengeCompleted;
	}

	public void UpdateCompletedState() {
		if(achievement != null) {
			challengeCompleted = !achievement.IsLocked;	
		}else {
			// Completed here means a completion not yet awarded. 2 completions with 2 awards reads
			// as not completed, so the challenge can run again.
			int timesCompleted = ChallengeMgr.GetTimesChallengeCompleted(challengeID);
			int timesAwarded = ChallengeMgr.GetTimesChallengeAwarded(challengeID);

			if(timesCompleted > timesAwarded) {
				challengeCompleted = true;
			}else {
				challengeCompleted = false;
			}
		}

		// Clears the cached key so it is rebuilt before the subclass reloads progress.
		keySet = false;
		UpdateProgress();
	}

	public virtual string GetRewardString() {
		return GetReward().ToString() + " " + Language.Get("XPTitle");
	}
	public virtual int GetReward() {
		return ChallengeMgr.GetXPReward(difficulty);
	}

	public ChallengeSubList.ChallengeClass GetChallengeClass() {
		return challengeClass;
	}

	/// <summary>
	/// True if any attached availability entry asks for immediate assignment.
	/// </summary>
	public bool AssignASAP() {
		if(availability == null) {
			availability = GetComponents<ChallengeAvailability>();
		}

		for(int i = 0; i < availability.Length; i++) {
			if(availability[i].assignASAP) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Every availability entry must pass, and a challenge already completed once that cannot be
	/// repeated is never available.
	/// </summary>
	public bool IsChallengeAvilable() {
		if(availability == null) {
			availability = GetComponents<ChallengeAvailability>();
		}

		if(ChallengeMgr.GetTimesChallengeCompleted(challengeID) > 0 && !canBeRepeated) {
			return false;
		}

		for(int i = 0; i < availability.Length; i++) {
			switch(availability[i].availability) {
			case ChallengeAvailability.Availability.always:
				break;
			case ChallengeAvailability.Availability.completedChallenges:
				{
					for(int j = 0; j < availability[i].requiredChallenges.Length; j++) {
						// Null entries in the required list are skipped.
						if(availability[i].requiredChallenges[j] != null && ChallengeMgr.GetTimesChallengeCompleted(
							availability[i].requiredChallenges[j].GetID()) == 0) {
							return false;
						}
					}
				}
				break;
			case ChallengeAvailability.Availability.unlockedBike:
				{
					EKBikeDef bike = EKBikeMgr.GetBikeByID(availability[i].requiredObjectID);
					// A bike id that finds no bike does not block availability.
					if(bike != null && !bike.Owned) {
						return false;
					}
				}
				break;
			case ChallengeAvailability.Availability.unlockBikeUpgradeLevel:
				{
					//bike's unlocks level
					bool avail = false;
					// Passes if any owned bike has reached the required unlocks level.
					for(int j = 0; j < UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes.Count; j++) {
						if(!avail && UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes[j].Owned && 
						   UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes[j].curStats.unlocksLevel 
						   >= availability[i].requiredObjectID) {
							avail = true;
							break;
						}
					}
					if(!avail) {
						return false;
					}
				}
				break;
			case ChallengeAvailability.Availability.unlockedButNotFullyUpgraded:
				{
					EKBikeDef bike = EKBikeMgr.GetBikeByID(availability[i].requiredObjectID);
					// Unavailable when the bike is missing, not owned, or already at its top level.
					if(bike == null || !bike.Owned || bike.level >= bike.levelStats.Length - 1) {
						return false;
					}
				}
				break;
			case ChallengeAvailability.Availability.unlockedLevel:
				{
					LevelDef level = LevelMgr.GetLevelByID(availability[i].requiredObjectID);
					if(level == null || !level.Owned) {
						return false;
					}
				}
				break;
			case ChallengeAvailability.Availability.trophyAvailable:
				{
					LevelDef.Trophies trophy = availability[i].trophy;
					int amountAvailable = 0;
					// Counts the levels whose best trophy ranks below the required one; at least
					// amount of them are needed.
					for(int j = 0; j < LevelMgr.Count; j++) {
						LevelDef level = LevelMgr.GetLevel(j);
						if(level.BestTrophy < trophy) {
							amountAvailable++;
						}
					}
					if(amountAvailable < availability[i].amount) {
						return false;
					}
				}
				break;
				case ChallengeAvailability.Availability.unlockedAgilityLevel:
				{
					EKProfileStat statAgility = EKProfileMgr.GetStat(EKProfileStats.Agility);
					// Here requiredObjectID is compared against the current agility stat value.
					if(statAgility.CurValue < availability[i].requiredObjectID) {
						return false;
					}
				}
				break;
			}
		}

		return true;
	}

	protected string GetBikeString(int bikeID) {
		string bikeString = string.Empty;
		if(bikeID != -1) {
			EKBikeDef bike = EKBikeMgr.GetBikeByID(bikeID);
			if(bike != null) {
				bikeString = string.Format(Language.Get("ChallengeWithBike"), bike.Name);
			}
		}
		return bikeString;
	}

	/// <summary>
	/// Returns an empty string once done. A whole remaining amount prints as it is; otherwise it is
	/// rounded up or to two decimals. Target 5 with progress 1.2 gives 4 when rounding up and 3.8
	/// otherwise.
	/// </summary>
	protected string GetRemainingString(bool roundUpToInt = false) {
		float progress;
		float target;
		GetProgress(out progress, out target);
		float remaining = target - progress;
		if(progress >= target) {
			return string.Empty;
		}

		bool remainingIsInt = Math.Floor(remaining) == remaining;
		if(remainingIsInt) {
			return " " + string.Format(toGoNBSP, remaining);
		}else if(roundUpToInt) {
			return " " + string.Format(toGoNBSP, Math.Ceiling(remaining));
		}else {
			return " " + string.Format(toGoNBSP, Math.Round(remaining, 2));
		}
	}

	public void SetCompletedDebug() {
		Debug.Log("SetCompletedDebug " + name + " true");
		challengeCompleted = true;
		ChallengeMgr.SetChallengeCompletedDebug(challengeID);
	}

	/// <summary>
	/// Registry of non-achievement challenges, used only to keep ids unique; OnDestroy removes
	/// entries.
	/// </summary>
	private static System.Collections.Generic.List<ChallengeBase> challengeList = new System.Collections.Generic.List<ChallengeBase>();

	private void Restart() {
		effectsAvailable = true;
	}

	private void Crashed() {
		EndRun();
	}

	private void EndRun() {
		effectsAvailable = false;
	}

	/// <summary>
	/// The family comes from the last decimal digit of the bike id: 21 gives cc650, while 14 and -1
	/// give none.
	/// </summary>
	protected BikeFamily GetBikeFamily(int bikeID) {
		switch(bikeID % 10) {
		case 0:
			return BikeFamily.cc250;
		case 1:
			return BikeFamily.cc650;
		case 2:
			return BikeFamily.cc750;
		case 3:
			return BikeFamily.stratocycle;
		default:
			return BikeFamily.none;
		}
	}

	protected string GetBikeFamilyString(int bikeID) {
		// Builds the text key from the family's enum index, so cc750 gives "ItemBikeFamily2".
		return Language.Get("ItemBikeFamily" + (int)GetBikeFamily(bikeID));
	}
}

public static class ChallengeBaseExtensions {
	/// <summary>
	/// Lifetime goals return an empty suffix. Other texts get a leading space unless they already
	/// start with a space or comma. inJump picks the one-jump wording for completeInOneGo.
	/// </summary>
	public static string EndString(this ChallengeBase.GoalType completionType, bool inJump = true) {
		string endString = string.Empty;
		switch(completionType) {
		case ChallengeBase.GoalType.completeInOneGo:
			if(inJump) {
				endString = Language.Get("ChallengeInOneJump");
			}else {
				endString = Language.Get("ChallengeInOneGo");
			}
			break;
		case ChallengeBase.GoalType.completeInOneLevelAttempt:
			endString = Language.Get("ChallengeInOneRun");
			break;
		case ChallengeBase.GoalType.accumulateOverLifetime:
		default:
			return string.Empty;
		}
		
		char first = endString[0];
		if(first != ' ' && first != ',') {
			endString = ' ' + endString;
		}
		
		return endString;
	}
}
