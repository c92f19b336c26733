/*
 * Completes when the rider reaches targetHeightMeters, using one of two events chosen by
 * mustLandSafetly. When landing doesn't matter it uses the live new-top-height event; when it
 * does, it uses the jump-completed event, which carries the jump's top height. Nothing is saved,
 * so progress shows as either 0 or the full target.
 */
using UnityEngine;

public class ChallengeHeight : ChallengeBase
{
	public float targetHeightMeters;
	public bool mustLandSafetly;

	void OnEnable()
	{
		EKPridevelStateAndScoring.newTopHeightReached += NewHeightReached;

		EKPridevelStateAndScoring.onJumpCompleted += JumpLanded;
	}

	void OnDisable()
	{
		EKPridevelStateAndScoring.newTopHeightReached -= NewHeightReached;

		EKPridevelStateAndScoring.onJumpCompleted -= JumpLanded;
	}

	private void NewHeightReached(float height)
	{
		if (!mustLandSafetly)
		{
			if (height >= targetHeightMeters)
				ChallengeCompleted();
		}
	}

	/// <summary>
	/// Only topHeight is used; the air time and bike ID are ignored.
	/// </summary>
	private void JumpLanded(float timeInAir, float topHeight, int currentBikeID)
	{
		if (mustLandSafetly)
		{
			if (topHeight >= targetHeightMeters)
				ChallengeCompleted();
		}
	}
	
public override void UpdateProgress()
{
}


	public override void GetProgress(out float challengeProgress, out float target)
	{
		if (HasBeenCompleted())
		{
			challengeProgress = targetHeightMeters;
			target = targetHeightMeters;
		}
		else
		{
			challengeProgress = 0f;
			target = targetHeightMeters;
		}
	}

	public override string GetString(bool inGame)
	{
		string challengeString;

		string landSafellyText = null;
		if (mustLandSafetly)
			landSafellyText = Language.Get("ChallengeLandSafetly");
		else
			landSafellyText = string.Empty;

		// The landing requirement text is appended directly after the formatted height text, with
		// no separator added here.
		challengeString = string.Format(Language.Get("ChallengeHeight"), targetHeightMeters) + landSafellyText;
		return challengeString;
	}

	public override void ClearProgress()
	{
	}
}
