using UnityEngine;

/// <summary>
/// Groups the challenges under it into one class; ChallengeMgr keeps at most one active goal per
/// class.
/// </summary>
public class ChallengeSubList : MonoBehaviour
{
	public enum ChallengeClass
	{
		primary,
		secondary,
		tertiary,
		// Achievements, which are never active goals; also the number of classes.
		max
	}

	public ChallengeClass challengeArea;
}
