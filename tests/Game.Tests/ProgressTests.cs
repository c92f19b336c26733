using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	const string Bike = LevelTests.Bike;
	const string Torso = "GameData/IxroTro/Man(Clone)/Body/Torso";
	const string Level = "Canyon1(Clone)/";

	static ChallengeMgr Goals
	{
		get { return UtilsMonoSceneSingleton<ChallengeMgr>.Instance; }
	}

	/// <summary>
	/// The trophy screen at a run's end awards its coins and goes on to the goals.
	/// </summary>
	static readonly string[] TrophiesToGoals = { "frames 300", "send Trophies OnAwardCoins", "frames 240", "send Trophies Continue", "frames 120" };

	static string Coin(int n)
	{
		return "trigger Canyon1(Clone)/Coin" + n + " " + LevelTests.Bike;
	}

	[Fact]
	public void GoalsHandedOutAtARunsEndAreRaisedByTheNextRunAndPaidInXP()
	{
		if (Isolated.Run(this)) return;
		LevelTests.ToRun();
		LevelTests.RideToTheEnd(60);
		// The first end of a run explains goals, then hands out one from each list.
		Play.Run(TrophiesToGoals);
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 400");
		Assert.Equal("Goals", Play.Screen);
		Assert.Equal("1,3,5", TDPlayerPrefs.GetString("ActiveChallenges"));
		FEHUDGoal[] entries = Commands.Find("Goals").GetComponent<FEGoalsNew>().activeChallenges;
		Assert.True(entries[1].newBanner.activeSelf);

		// The next run: its coins raise the coin goal, which the pause shows; the last coin
		// completes it, and the rider's goal effect plays.
		Play.Run("send Goals Continue", "frames 120", "send Results OnContinue", "frames 300", "send SubLevels/Pages IncDecPage -1", "frames 60", "send SubLevels OnPlay", "frames 500",
			Coin(1), Coin(2), "touch 100 980", "frames 60");
		Assert.Equal(2, TDPlayerPrefs.GetInt("Challenge3coins"));
		Assert.Equal("Collect 3 coins (1\u00A0to\u00A0go)", Commands.Find("Pause").GetComponent<FEPause>().activeChallenges[1].challengeText.Text);
		EKGoalEffect effect = EKGame.Pridevel.Man.GetComponentInChildren<EKGoalEffect>();
		Play.Run("send Pause OnResume", "frames 60");
		int playing = effect.GetComponentsInChildren<Animator>().Length;
		Play.Run(Coin(3));
		Assert.Equal(1, ChallengeMgr.GetTimesChallengeCompleted(3));
		Assert.Equal(playing + 1, effect.GetComponentsInChildren<Animator>().Length);

		// At the run's end its XP is counted in, then the goals slide in with a new one.
		LevelTests.RideToTheEnd(60);
		Play.Run(TrophiesToGoals);
		Assert.Equal("GoalsComplete", Play.Screen);
		Assert.Equal("Collect 3 coins", Commands.Find("GoalsComplete").GetComponent<FEGoalsComplete>().hudGoal.challengeText.Text);
		Play.Run("send GoalsComplete GoalCompleteAnimFinished", "frames 200");
		Assert.Equal(50, CurrencyManager.Amount(Currencies.XP));
		Assert.Equal("Goals", Play.Screen);
		Assert.Equal("Stay in the air for 3 seconds in one jump", entries[2].challengeText.Text);
		Assert.True(entries[2].newBanner.activeSelf);
		Assert.Equal(1, ChallengeMgr.GetTimesChallengeAwarded(3));
	}

	[Fact]
	public void XPPastALevelLevelsUpAndItsStarsRaiseTheRidersStats()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		CurrencyManager.Reward(Currencies.XP, 80);
		FEGoalsComplete.NextEndRunScreen();
		Play.Run("frames 120", "send QuestionCharacter OnAnswer 1", "frames 120");
		Goals.GetChallenge(0).SetCompletedDebug();
		int coins = CurrencyManager.Amount(Currencies.Coins);

		FEGoalsComplete.NextEndRunScreen();
		Play.Run("frames 60", "send GoalsComplete GoalCompleteAnimFinished", "frames 200");
		Assert.Equal(1, FEInfoBar.GetLevel());
		Assert.Equal(0, CurrencyManager.Amount(Currencies.XP));
		Assert.Equal(30, TDPlayerPrefs.GetInt("StoredXP"));
		Play.Run("send GoalsComplete LevelUpAnimFinished", "frames 10");
		Assert.Equal(coins + 10000, CurrencyManager.Amount(Currencies.Coins));

		// The first level-up explains the stars first.
		Play.Run("send GoalsComplete OnContinue", "frames 60", "send QuestionCharacter OnAnswer 1", "frames 60");
		Assert.Equal("Profile", Play.Screen);
		Play.Run("send Profile/Strength OnIncrease", "send Profile/Agility OnIncrease", "frames 60");
		Assert.Equal(1, EKProfileMgr.GetStat(EKProfileStats.Strength).CurValue);
		Assert.Equal(0, EKProfileMgr.GetStat(EKProfileStats.Agility).CurValue);
		// What the ride reads: EKBikeWheel's strength and EKBike's tilt scale with it.
		Assert.Equal(0.1f, EKProfileMgr.GetStat(EKProfileStats.Strength).CurValueAsRatio);
		Play.Run("send Profile OnContinue", "frames 120");
		Assert.Equal("Goals", Play.Screen);
	}

	[Fact]
	public void TheStatsPageShowsTheCareerStatsWorkedOutFromTheSave()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		TDPlayerPrefs.SetInt("StatGamesPlayed", 12);
		TDPlayerPrefs.SetFloat("StatPlayTime", 300f);
		TDPlayerPrefs.SetInt("ChallengesCompletedTotal", 2);
		TDPlayerPrefs.SetInt("ProfileStatCarisma", 3);
		Play.Run("goto Profile", "frames 60");

		Dictionary<string, FEStatPage> rows = new Dictionary<string, FEStatPage>();
		foreach (FEStatPage row in Commands.Find("Profile").GetComponentsInChildren<FEStatPage>())
			rows[row.nameText.Text] = row;
		Assert.Equal(EKStats.GetNumStats(), rows.Count);
		Assert.Equal("12", rows["Games played"].valueText.Text);
		Assert.Equal("2", rows["Goals completed"].valueText.Text);
		Assert.EndsWith(" minutes", rows["Total play time"].valueText.Text);
		Assert.Equal(3, rows["Charisma"].slider.value);
	}

	[Fact]
	public void ACrashMovesTheCrashHelmetAndARunOnTheStratocycleUnlocksItsHelmetWithAToastAndReachesGooglePlay()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		EKBikeMgr.GetBikeByID(3).Give(false);
		EKBikeMgr.SelectedBikeID = 3;
		LevelTests.ToDay(0);
		EKHelmetDef helmet = EKHelmetMgr.GetHelmet(10);
		// Each crash is a step of the 433 that the crash helmet takes.
		Play.Run("trigger Canyon1(Clone)/KillTrigger " + Torso, "frames 60");
		Assert.Equal(1 / 433f, TDPlayerPrefs.GetFloat("AchCrashes"));
		Assert.True(EKHelmetMgr.GetHelmet(8).IsLocked);

		Play.Run("send HUD OnRestart", "frames 200");
		Assert.True(helmet.IsLocked);
		LevelTests.RideToTheEnd(60);
		Assert.False(helmet.IsLocked);
		Assert.Equal(1f, TDPlayerPrefs.GetFloat("AchStratocycle"));
		UIToast toast = UtilsMonoSceneSingleton<UIToast>.Instance;
		Assert.True(toast.toast.activeSelf);
		Assert.Equal("\"" + Language.Get("AchStratocycleName") + "\"", toast.titleText.Text);

		// Signed out, Google Play took nothing; signing in sends it the saved progress.
		GPAchievement strato = SA_Singleton<GooglePlayManager>.instance.GetAchievement("gp.stratocycle");
		GPAchievement crashes = SA_Singleton<GooglePlayManager>.instance.GetAchievement("gp.crashes");
		Assert.NotEqual(GPAchievementState.STATE_UNLOCKED, strato.state);
		Play.Run("send GooglePlayManager SignIn Rider", "frames 1");
		Assert.Equal(GPAchievementState.STATE_UNLOCKED, strato.state);
		Assert.Equal(1, crashes.currentSteps);
	}

	[Fact]
	public void TheCameraFlashOverSkyHighOnBike32InOutfit4AndTheSkyHighHelmetEarnsTheFlashHelmet()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		// A player who owns the bike and the outfit, has earned the Sky High helmet and reached Sky
		// High, and rides in all three.
		EKBikeMgr.GetBikeByID(32).Give(false);
		EKOutfitMgr.GetOutfitByID(4).Give(false);
		EKHelmetMgr.UnlockHelmet(20);
		LevelMgr.GetLevelByID(950).Give(false);
		LevelMgr.GetLevelByID(950).NewState = LevelDef.NewStates.Rewarded;
		EKBikeMgr.SelectedBikeID = 32;
		EKOutfitMgr.CurSelectedOutfitID = 4;
		EKHelmetMgr.CurSelectedHelmetID = 20;
		Play.Run("goto Levels", "frames 180", "send Levels/Pages IncDecPage 3", "frames 60", "send Levels OnPlay", "frames 500", "send QuestionCharacter OnAnswer 1", "frames 60");
		Assert.Equal(950, LevelMgr.CurrentLevel.numericID);
		Assert.True(EKHelmetMgr.GetHelmet(7).IsLocked);
		Play.Run("trigger Sky1(Clone)/Flash " + Bike, "frames 5");
		Assert.False(EKHelmetMgr.GetHelmet(7).IsLocked);
	}

	[Fact]
	public void ATrophyOnTheThirdDayGoesOnToTheResultsAndRaisesTheTrophiesHelmetAndItsGoal()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		// The days before are done, and the bike is upgraded to reach the third.
		LevelMgr.GetLevelByID(101).IsCompleted = true;
		LevelMgr.GetLevelByID(102).Give(false);
		EKBikeDef bike = EKBikeMgr.GetBikeByID(0);
		bike.UpgradeItem().Give();
		bike.UpgradeItem().Give();
		ChallengeBase goal = Goals.GetChallengeFromID(17);
		goal.enabled = true;
		LevelTests.ToDay(2);
		Assert.Equal(102, LevelMgr.CurrentLevel.numericID);
		LevelTests.RideToTheEnd(60, "Canyon3");
		Play.Run(TrophiesToGoals);
		Assert.Equal(LevelDef.Trophies.Bronze, LevelMgr.GetLevelByID(102).BestTrophy);
		Assert.Equal(1 / 3f, TDPlayerPrefs.GetFloat("AchTrophies"));
		Assert.True(goal.HasBeenCompleted());
		// The trophy screen goes on, through the goals, to the results.
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 400", "send Goals Continue", "frames 120");
		Assert.Equal("Results", Play.Screen);
	}

	[Fact]
	public void EachGoalClassIsRaisedByWhatItCountsAndAGoalForAnotherLevelIsNot()
	{
		if (Isolated.Run(this)) return;
		LevelTests.ToRun();
		// A goal listens to the run while it is active: here the goals of every class at once, in a
		// run that has a best time to beat.
		foreach (ChallengeBase goal in Goals.GetComponentsInChildren<ChallengeBase>(true))
			goal.enabled = goal.GetID() > 6;
		LevelMgr.CurrentLevel.BestTime = 100f;
		Play.Run("send HUD OnRestart", "frames 200");

		Play.Run("contact " + Level + "Box " + Bike + "/ForeWheel", "trigger " + Level + "Football " + Torso, "trigger " + Level + "RingOfFire/Middle " + Torso,
			"trigger " + Level + "LoopTheLoop " + Torso);
		Assert.Equal(1, TDPlayerPrefs.GetInt("Challenge7HitBoxes"));
		Assert.Equal(1, ChallengeMgr.GetTimesChallengeCompleted(8));
		Assert.Equal(1, TDPlayerPrefs.GetInt("Challenge9Hoops"));
		Assert.Equal(1, TDPlayerPrefs.GetInt("Challenge10LoopTheLoops"));

		// Up in the jump, down past its end on the landing ramp and along it, then off the screen.
		Play.Run("axis Horizontal 1", "contact " + Bike + "/RearWheel " + Level + "Ground", "frames 30", "axis Horizontal 0");
		RunTests.ToTheJump();
		Play.Run("frames 10");
		Assert.Equal(1, ChallengeMgr.GetTimesChallengeCompleted(11));
		RunTests.Land(-0.4f);
		Play.Run("contact " + Level + "LandingRamp " + Bike + "/RearWheel", "place " + Bike + "/RearWheel 79.5 -0.4", "contact " + Level + "LandingRamp " + Bike + "/RearWheel exit");
		Play.Run(LevelTests.OffTheScreen);
		Assert.Equal(1, TDPlayerPrefs.GetInt("Challenge12MainJump"));
		Assert.Equal(1, ChallengeMgr.GetTimesChallengeCompleted(13));
		Assert.Equal(5, TDPlayerPrefs.GetInt("Challenge14ClearObstacles"));
		Assert.Equal(1, ChallengeMgr.GetTimesChallengeCompleted(15));

		// The gold trophy counts for the trophies goal, not for the one on another level.
		Play.Run(TrophiesToGoals);
		Assert.Equal(1, TDPlayerPrefs.GetInt("Challenge16EarnTrophy"));
		Assert.False(Goals.GetChallengeFromID(17).HasBeenCompleted());
	}

	/// <summary>
	/// The device is online and holds a Facebook session on which the player allowed publishing before.
	/// </summary>
	static void OnlineOnFacebook(string id)
	{
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Facebook.Unity.FB.SignIn(id, "Rider");
		Facebook.Unity.FB.LogInWithPublishPermissions(new[] { "publish_actions" }, null);
	}

	[Fact]
	public void AFinishedRunPostsItsTimeAndTheLevelPageShowsItsRankAmongFriends()
	{
		if (Isolated.Run(this)) return;
		OnlineOnFacebook("100");
		Facebook.Unity.FB.AddFriend("200", "Ann", 900);
		Facebook.Unity.FB.AddFriend("300", "Bob", 52000);
		LevelTests.ToRun();
		LevelTests.RideToTheEnd(60);
		UniSocialLeaderboardCombined board = UniSocialLeaderboardCombined.GetLeaderboard("Canyon1");
		Assert.Equal(Mathf.RoundToInt(FEHUD.Instance.GetTime() * 1000f), board.GetOurScore());
		Assert.Equal(2, board.OurEntry.Rank);
		Assert.False(TDPlayerPrefs.HasKey("fbCanyon1fb100Scr1"));

		Play.Run(TrophiesToGoals);
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 400", "send Goals Continue", "frames 120", "send Results OnContinue", "frames 300", "back", "frames 120");
		Assert.Equal("Levels", Play.Screen);
		UIText rank = Commands.Find("Levels/Pages/Page0").GetComponent<FELevelPage>().leaderboardPos[0];
		Assert.Equal("#2", rank.Text);
		Assert.True(rank.transform.parent.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheUpgradeGoalIsOfferedUntilTheBikeIsFullyUpgradedAndCompletesThen()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		FEGoalsComplete.NextEndRunScreen();
		Play.Run("frames 60");
		// Handed out while the bike is below its top level, and not once it is there.
		ChallengeBase goal = Goals.GetChallengeFromID(5);
		Assert.True(goal.enabled);
		EKBikeDef bike = EKBikeMgr.GetBikeByID(0);
		for (int level = 1; level < bike.levelStats.Length; level++)
		{
			Assert.False(goal.HasBeenCompleted());
			bike.UpgradeItem().Give();
			FEUpgrade.onUpgradeBike(bike.Id);
		}
		Assert.True(goal.HasBeenCompleted());
		Assert.False(goal.IsChallengeAvilable());
	}

	class Offline : UniSocialPlatform
	{
		public Offline() : base("of", "Offline")
		{
			localUser = new UniSocialUser(this, "1", "Rider");
		}
	}

	class Unsent : UniSocialLeaderboard
	{
		public readonly List<long> sent = new List<long>();
		public bool confirm;

		public Unsent() : base(UniSocialLeaderboardDefs.GetPlatformID("Canyon1"), new UniSocialLeaderboardDefPlatform())
		{
		}

		protected override void DoPost(string userID, long score, long metaData, System.Action<bool> onComplete)
		{
			sent.Add(score);
			onComplete(confirm);
		}

		// The server's entry for the player, when it holds one.
		public long server;

		public override void UpdateFromServer()
		{
			if (server != 0)
				AddEntry(Platform.LocalUser, server);
		}

		static UniSocialPlatform platform = new Offline();

		public override UniSocialPlatform Platform
		{
			get { return platform; }
		}
	}

	[Fact]
	public void AScoreWhosePostFailsIsPostedAgainAndKeptUntilConfirmed()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		Unsent board = new Unsent();
		UniSocialLeaderboardCombined combined = new UniSocialLeaderboardCombined(board.Definition);
		combined.Add(board);
		combined.Post(45500);
		Assert.Equal(45500, TDPlayerPrefs.GetInt("ofCanyon1of1Scr1"));

		// Over 30 seconds later, slower runs post the kept score again, exactly once per post,
		// until a post of it is confirmed.
		Play.Run("frames 1900");
		combined.Post(52000);
		Assert.Equal(45500, TDPlayerPrefs.GetInt("ofCanyon1of1Scr1"));
		board.confirm = true;
		combined.Post(60000);
		Assert.Equal(new long[] { 45500, 45500, 45500 }, board.sent);
		Assert.False(TDPlayerPrefs.HasKey("ofCanyon1of1Scr1"));

		// A kept score that the server's entry beats has nothing left to send, and is dropped.
		board.confirm = false;
		board.Post(45000);
		board = new Unsent { server = 40000 };
		board.UpdateFromServer();
		board.Post(52000);
		Assert.Empty(board.sent);
		Assert.False(TDPlayerPrefs.HasKey("ofCanyon1of1Scr1"));
	}
}
