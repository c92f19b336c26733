/*
 * Completes when LevelLandingRamp.onLeftLandingRamp reports a covered percentage at or above
 * targetPercentage. Nothing is saved, so progress shows as 0 or 1 out of 1 and ClearProgress has
 * nothing to reset.
 */
using UnityEngine;

public class ChallengeLandingRamp : ChallengeBase
{
	public float targetPercentage;

	void OnEnable()
	{
		LevelLandingRamp.onLeftLandingRamp += LeftLandingRamp;
	}

	void OnDisable()
	{
		LevelLandingRamp.onLeftLandingRamp -= LeftLandingRamp;
	}

	private void LeftLandingRamp(float percentageCovered)
	{
		// Equal to the target counts as success, so 80 against a target of 80 completes.
		if (percentageCovered >= targetPercentage)
			ChallengeCompleted();
	}
	
public override void UpdateProgress()
{
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		if (HasBeenCompleted())
		{
			challengeProgress = 1f;
			target = 1f;
		}
		else
		{
			challengeProgress = 0f;
			target = 1f;
		}
	}

	public override string GetString(bool inGame)
	{
		string challengeString = string.Format(Language.Get("ChallengeLandingRamp"), targetPercentage);
		return challengeString;
	}

	public override void ClearProgress()
	{
	}
}
