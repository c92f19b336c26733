/*
 * Counts football headers reported by LevelFootball.onHeader and saves the running total under the
 * "HeadedFootball" key after every header. The challenge completes once the total reaches
 * numFootballs. UpdateProgress reloads the saved total, and GetProgress reports it capped at the
 * target.
 */
using UnityEngine;

public class ChallengeHeadFootballs : ChallengeBase
{
	public int numFootballs;
	
	private int progress;

	void OnEnable()
	{
		LevelFootball.onHeader += HeadedFootball;
	}

	void OnDisable()
	{
		LevelFootball.onHeader -= HeadedFootball;
	}

	private void HeadedFootball()
	{
		// Headers after completion are ignored, so the saved count stays at the value that
		// completed the challenge.
		if (HasBeenCompleted())
			return;

        progress++;
		ChallengeProgress( true );
		TDPlayerPrefs.SetInt(GetKey("HeadedFootball"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );

		if (progress >= numFootballs)
			ChallengeCompleted();
	}
	
public override void UpdateProgress()
{
	progress = TDPlayerPrefs.GetInt(GetKey("HeadedFootball"), 0);
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		challengeProgress = progress;
		target = numFootballs;
		if (progress > target)
			challengeProgress = target;
	}

	public override string GetString(bool inGame)
	{
		string challengeString = null;
		
		challengeString = string.Format(Language.Get("ChallengeHeadFootballs"), numFootballs);
		// The remaining-count suffix is only appended for targets above 1.
		if (numFootballs > 1)
			challengeString += GetRemainingString(false);
		
		return challengeString;
	}

	public override void ClearProgress()
	{
		progress = 0;
		TDPlayerPrefs.SetInt(GetKey("HeadedFootball"), progress, TDPlayerPrefsSyncType.LargestVersioned, ChallengeMgr.GetTimesChallengeCompleted(GetID()) );
	}
}
