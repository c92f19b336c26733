using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registers every achievement by id in a static map shared across scenes.
/// </summary>
public class ChallengeAchievement : MonoBehaviour {

	public int id;
	public string googlePlayID;
	public string facebookID;

	public static Dictionary<int, ChallengeAchievement> allAchievements = new Dictionary<int, ChallengeAchievement>();

	public void Awake(){
		// A clashing id is only logged; the entry that follows then replaces the older one.
		if(allAchievements.ContainsKey(id)){
			Debug.Log("Achievement " + name + " has id ("+ id + ") that clashes with" + allAchievements[id].name);
		}
		allAchievements[id] = this;
	}

	public void UpdatePercent(float percent){
	}
}
