/*
 * Inspector data for one unlock condition of a challenge; ChallengeBase requires every attached
 * instance to pass. requiredObjectID holds a bike, level, upgrade or agility value depending on
 * availability.
 */
using UnityEngine;

public class ChallengeAvailability : MonoBehaviour {
	public Availability availability;
	public ChallengeBase[] requiredChallenges;
	public int requiredObjectID;
	public int amount;
	public LevelDef.Trophies trophy;
	public bool assignASAP;

	public enum Availability {
		always, 
		unlockedLevel, 
		unlockedBike, 
		unlockBikeUpgradeLevel,
		unlockedButNotFullyUpgraded, 
		completedChallenges,
		trophyAvailable,
		unlockedAgilityLevel
	}
}
