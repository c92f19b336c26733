/*
 * A one-shot challenge tied to bike upgrades that listens to FEUpgrade.onUpgradeBike only while
 * enabled. It keeps no saved count, so GetProgress reports 0 or 1 and ClearProgress has nothing to
 * reset.
 */
using UnityEngine;

public class ChallengeFullyUpgradeBike : ChallengeBase
{
	public int bikeID;


	void OnEnable()
	{
		FEUpgrade.onUpgradeBike += BikeUpgraded;
	}

	void OnDisable()
	{
		FEUpgrade.onUpgradeBike -= BikeUpgraded;
	}

	/// <summary>
	/// Top level means the last levelStats index: with 5 entries, a selected-bike level of 4 or
	/// higher completes.
	/// </summary>
	private void BikeUpgraded(int currentBikeID)
	{
		// Completes when the upgraded bike is bikeID and the selected bike has reached its top level.
		if (!HasBeenCompleted() && currentBikeID == bikeID && EKBikeMgr.SelectedBike.level >= EKBikeMgr.SelectedBike.levelStats.Length - 1)
			ChallengeCompleted();
	}
	
public override void UpdateProgress()
{
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		if (HasBeenCompleted())
			challengeProgress = 1f;
		else
			challengeProgress = 0f;
		target = 1f;
	}

	public override string GetString(bool inGame)
	{
		string challengeString;
		EKBikeDef bike = EKBikeMgr.GetBikeByID(bikeID);
		challengeString = string.Format(Language.Get("ChallengeFullyUpgradeBike"), bike.Name);
		return challengeString;
	}

	public override void ClearProgress()
	{
	}
}
