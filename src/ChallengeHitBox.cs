/*
 * Counts hits on LevelHarmlessObstacle objects by the bike and saves the total under "HitBoxes"
 * after each hit. The challenge completes once the total reaches numBoxes. UpdateProgress reloads
 * the total, and GetProgress caps the reported value at numBoxes.
 */
using UnityEngine;

public class ChallengeHitBox : ChallengeBase
{
	public int numBoxes;

	private int progress;

	void OnEnable()
	{
		LevelHarmlessObstacle.onHitByBike += BoxHitByBike;
	}

	void OnDisable()
	{
		LevelHarmlessObstacle.onHitByBike -= BoxHitByBike;
	}

	private void BoxHitByBike()
	{
		// Hits after completion are ignored, so the saved total stops at the completing value.
		if (HasBeenCompleted())
			return;

		progress++;
		ChallengeProgress( true );
		TDPlayerPrefs.SetInt(GetKey("HitBoxes"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );

		if (progress >= numBoxes)
			ChallengeCompleted();
	}
	
public override void UpdateProgress()
{
	progress = TDPlayerPrefs.GetInt(GetKey("HitBoxes"), 0);
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		challengeProgress = progress;
		target = numBoxes;
		if (progress > target)
			challengeProgress = target;
	}

	public override string GetString(bool inGame)
	{
		string challengeString = null;

		challengeString = string.Format(Language.Get("ChallengeHitBoxes"), numBoxes);

		// The remaining-count suffix is appended whatever numBoxes is, including 1.
		challengeString += GetRemainingString(false);

		return challengeString;
	}

	public override void ClearProgress()
	{
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("HitBoxes"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );
	}
}
