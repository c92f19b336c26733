using System;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Builds the progress part of the game's scenes from Progress.json: the "Achievements" and
/// "Leaderboards" assets, the goals under ChallengeMgr and the rider's stats (EKProfileMgr) in
/// "GameData", the goal effect on the rider, the toast, the screens "Goals",
/// "GoalsComplete" and "Profile", and "PrefsTest", which runs the save checks when sent Start.
/// </summary>
public static class ProgressScreens
{
	static JsonElement data;

	/// <summary>
	/// The assets, and the Google Play service's set-up of the achievements, which its stand-in
	/// answers from. A loaded asset's OnEnable sees its data, so it runs again once filled.
	/// </summary>
	public static void Assets()
	{
		data = Content.Load("Progress.json");
		UniSocialAchievements achievements = Content.Fill(ScriptableObject.CreateInstance<UniSocialAchievements>(), data.GetProperty("achievements"));
		achievements.OnEnable();
		Resources.Register("Achievements", achievements);
		UniSocialLeaderboardDefs leaderboards = Content.Fill(ScriptableObject.CreateInstance<UniSocialLeaderboardDefs>(), data.GetProperty("leaderboards"));
		leaderboards.OnEnable();
		Resources.Register("Leaderboards", leaderboards);
		foreach (JsonElement achievement in data.GetProperty("googlePlay").EnumerateArray())
			Content.Fill(SA_Singleton<GooglePlayManager>.instance.GetAchievement(achievement.GetProperty("id").GetString()), achievement);
	}

	public static void Build()
	{
		Transform gameData = GameObject.Find("GameData").transform;
		Content.Add<EKProfileMgr>(gameData, data.GetProperty("profile"));
		Goals(gameData, data.GetProperty("goals"));
		GoalEffect();

		GameStart.Scene("Toast", true, typeof(UIToast));
		GoalsScreens();
		Profile();
		// Off, so it waits to be sent Start: its checks wipe the save.
		new GameObject("PrefsTest").AddComponent<TDPlayerPrefsTest>().enabled = false;
	}

	static Type Type(JsonElement data)
	{
		return typeof(ChallengeBase).Assembly.GetType(data.GetProperty("type").GetString(), true);
	}

	/// <summary>
	/// ChallengeMgr with a ChallengeSubList for each list and the goals under it; all of it wakes
	/// at once, with its data set.
	/// </summary>
	static void Goals(Transform gameData, JsonElement goals)
	{
		GameObject mgr = new GameObject("ChallengeMgr");
		mgr.SetActive(false);
		mgr.transform.SetParent(gameData, false);
		Content.Fill(mgr.AddComponent<ChallengeMgr>(), goals);
		foreach (JsonElement list in goals.GetProperty("lists").EnumerateArray())
		{
			Transform subList = Content.Add<ChallengeSubList>(mgr.transform, list).transform;
			foreach (JsonElement goal in list.GetProperty("goals").EnumerateArray())
			{
				GameObject go = new GameObject(goal.GetProperty("name").GetString());
				go.transform.SetParent(subList, false);
				Content.Fill(go.AddComponent(Type(goal)), goal);
				JsonElement availability;
				if (goal.TryGetProperty("availability", out availability))
					Content.Fill(go.GetComponent<ChallengeAvailability>(), availability);
			}
		}
		mgr.SetActive(true);
	}

	/// <summary>
	/// The rider's goal effect, with the effect it shows a copy of for each progress; it is no bone
	/// of the rider, which the tutorial's copy of the rider mimics.
	/// </summary>
	static void GoalEffect()
	{
		GameObject effect = new GameObject("GoalProgress");
		Resources.Register("Prefabs/GoalProgress", effect);
		effect.AddComponent<Animator>();
		GameObject holder = new GameObject("GoalEffect", typeof(EKIgnoreBoneTransform));
		holder.transform.SetParent(Resources.Load<EKMan>("Prefabs/Man").transform, false);
		EKGoalEffect goalEffect = holder.AddComponent<EKGoalEffect>();
		goalEffect.effectsPrefab = effect;
		Placeholders.Fill(goalEffect);
	}

	/// <summary>
	/// "Goals" shows an entry for each goal class; "GoalsComplete" one entry, the goal being
	/// counted. FEGoals, a plainer script for "Goals", is not placed as well: both would enter the
	/// screen and hand out goals, the second time clearing which ones are new.
	/// </summary>
	static void GoalsScreens()
	{
		FEGoalsNew goals = GameStart.Scene("Goals", false, typeof(FEGoalsNew)).GetComponent<FEGoalsNew>();
		goals.activeChallenges = GoalEntries(goals.transform);
		Placeholders.Fill(GameStart.Scene("GoalsComplete", false, typeof(Animator), typeof(FEGoalsComplete)).GetComponent<FEGoalsComplete>().hudGoal);
	}

	/// <summary>
	/// An entry for each goal class, as "Goals" and the in-run "Pause" list the active goals.
	/// </summary>
	public static FEHUDGoal[] GoalEntries(Transform parent)
	{
		FEHUDGoal[] entries = new FEHUDGoal[(int)ChallengeSubList.ChallengeClass.max];
		for (int i = 0; i < entries.Length; i++)
			entries[i] = GameStart.Child<FEHUDGoal>(parent, "Goal" + i);
		return entries;
	}

	/// <summary>
	/// A row to spend stars for each stat, the stats list: a page for every EKStats value, the
	/// achievements buttons, and the canvas with the title banner.
	/// </summary>
	static void Profile()
	{
		FEProfile profile = GameStart.Scene("Profile", false, typeof(FEProfile)).GetComponent<FEProfile>();
		foreach (EKProfileStats stat in Enum.GetValues(typeof(EKProfileStats)))
			GameStart.Child<FEProfileStat>(profile.transform, stat.ToString()).statType = stat;
		profile.statList.autopopulate = EKStats.GetNumStats();
		profile.statList.autopopulateDelta = new Vector3(0f, -60f, 0f);
		GameStart.Child<FEStatPage>(profile.statList.transform, "Stat");
		// Each achievements button shows the platform's list, and hides itself while no platform
		// can show it (nobody signed in).
		foreach (GameObject button in new[] { profile.achievementsLeftButton, profile.achievementsTopButton })
			button.AddComponent<UniSocialAchievementsShow>().hideIfCantShow = button;
		// The canvas is a screen high and as wide as the GUI camera's aspect makes it, which picks
		// the achievements button; the title banner keeps its shape and spans the screen.
		profile.canvasTransform.sizeDelta = new Vector2(0f, UnityEngine.Screen.height);
		profile.canvasTransform.gameObject.AddComponent<Canvas>().worldCamera = GameObject.Find("GUICamera").GetComponent<Camera>();
		profile.canvasTransform.gameObject.AddComponent<UIScaleCanvas>();
		RectTransform title = profile.title.AddComponent<RectTransform>();
		title.SetParent(profile.canvasTransform, false);
		title.sizeDelta = new Vector2(960f, 0f);
		title.gameObject.AddComponent<UIRectAspect>().aspect = new Vector2(8f, 1f);
		title.gameObject.AddComponent<UIRectScaleToFitScreen>();
	}
}
