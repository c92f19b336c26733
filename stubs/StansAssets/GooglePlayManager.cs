// Stand-in for GooglePlayManager (Stan's Assets Google Play plug-in): no service. Nobody is signed in
// until SignIn (a test, or the command "send GooglePlayManager SignIn NAME") plays the player choosing an
// account; Connect logs "GooglePlay: Connect" and answers at once whether someone is. While signed in,
// achievement calls change the achievements kept here (made on first ask, standard unless set up as
// counted in steps) and are logged; signed out, they are logged and dropped, as the service refuses them.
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

	public void SignIn(string name)
	{
		playerId = name;
		playerName = name;
		Debug.Log("GooglePlay: " + name + " signs in");
		if(ActionConnectionResult != null)
		{
			ActionConnectionResult(new GooglePlayResult(true));
		}
	}

	public void Connect()
	{
		Debug.Log("GooglePlay: Connect");
		if(ActionConnectionResult != null)
		{
			ActionConnectionResult(new GooglePlayResult(playerId != null));
		}
	}

	// The remembered achievements are the loaded ones.
	public void LoadAchievements()
	{
		Debug.Log("GooglePlay: LoadAchievements");
		if(ActionAchievementsLoaded != null)
		{
			ActionAchievementsLoaded(new GooglePlayResult(playerId != null));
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

	bool Accepted(string call)
	{
		Debug.Log("GooglePlay: " + call + (playerId == null ? " (not signed in)" : ""));
		return playerId != null;
	}

	public void UnlockAchievementById(string achievementId)
	{
		if(Accepted("UnlockAchievement " + achievementId))
		{
			GetAchievement(achievementId).state = GPAchievementState.STATE_UNLOCKED;
		}
	}

	public void IncrementAchievementById(string achievementId, int numsteps)
	{
		if(!Accepted("IncrementAchievement " + achievementId + " " + numsteps))
		{
			return;
		}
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
