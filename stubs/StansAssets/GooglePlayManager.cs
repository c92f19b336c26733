// Stand-in for GooglePlayManager (Stan's Assets Google Play plug-in): no service. Connect logs
// "GooglePlay: Connect" and answers at once that sign-in failed, so there is no player. Achievement calls
// are remembered on the achievements asked for (made on first ask, standard unless set up otherwise) and
// logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionConnectionResult;
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;

	public readonly List<GPAchievement> achievements = new List<GPAchievement>();

	public string playerId { get; private set; }
	public string playerName { get; private set; }

	public void Connect()
	{
		Debug.Log("GooglePlay: Connect");
		if(ActionConnectionResult != null)
		{
			ActionConnectionResult(new GooglePlayResult(false));
		}
	}

	// The remembered achievements are the loaded ones.
	public void LoadAchievements()
	{
		Debug.Log("GooglePlay: LoadAchievements");
		if(ActionAchievementsLoaded != null)
		{
			ActionAchievementsLoaded(new GooglePlayResult(true));
		}
	}

	public GPAchievement GetAchievement(string achievementId)
	{
		GPAchievement achievement = achievements.Find(a => a.id == achievementId);
		if(achievement == null)
		{
			achievement = new GPAchievement(achievementId);
			achievements.Add(achievement);
		}
		return achievement;
	}

	public void UnlockAchievementById(string achievementId)
	{
		Debug.Log("GooglePlay: UnlockAchievement " + achievementId);
		GetAchievement(achievementId).state = GPAchievementState.STATE_UNLOCKED;
	}

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
		Debug.Log("GooglePlay: IncrementAchievement " + achievementId + " " + numsteps);
		GPAchievement achievement = GetAchievement(achievementId);
		achievement.currentSteps = Math.Min(achievement.currentSteps + numsteps, achievement.totalSteps);
		if(achievement.currentSteps >= achievement.totalSteps)
		{
			achievement.state = GPAchievementState.STATE_UNLOCKED;
		}
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("GooglePlay: ShowAchievementsUI");
	}
}
