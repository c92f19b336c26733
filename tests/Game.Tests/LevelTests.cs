using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests
{
	internal const string Bike = "GameData/IxroTro/Bike";

	/// <summary>
	/// From the main menu into the first level's run, as a player who has watched the tutorials
	/// and the trophy tip (LevelObjectTests has those), which would otherwise stop the runs here.
	/// </summary>
	internal static void ToRun()
	{
		Play.ToMain();
		ToDay(0);
	}

	/// <summary>
	/// From the main menu into the run of the first group's day given (0 is the group's own level).
	/// </summary>
	internal static void ToDay(int day)
	{
		EKTutorial.SpeedTutorialWatched = EKTutorial.RotationTutorialWatched = EKTutorial.SilverTutorialWatched = true;
		Play.Run("goto Levels", "frames 180", "send Levels OnPlay", "frames 90", "send SubLevels/Pages IncDecPage " + day, "frames 60", "send SubLevels OnPlay", "frames 500");
	}

	/// <summary>
	/// Throttle on the ground, ride for the frames given, pass the markers, land after the jump,
	/// and ride off the screen past the level's end.
	/// </summary>
	internal static void RideToTheEnd(int frames, string level = "Canyon1")
	{
		Play.Run("axis Horizontal 1", "contact " + Bike + "/RearWheel " + level + "(Clone)/Ground", "frames " + frames,
			"place " + Bike + " 21 0", "frames 5", "place " + Bike + " 41 0", "frames 5", "axis Horizontal 0", "place " + Bike + " 61 0",
			"place " + Bike + "/RearWheel 60.3 -0.4 0 0", "place " + Bike + "/ForeWheel 61.7 -0.4 0 0",
			"contact " + Bike + "/RearWheel " + level + "(Clone)/Landing", "contact " + Bike + "/ForeWheel " + level + "(Clone)/Landing", "frames 5");
		Play.Run(OffTheScreen);
	}

	/// <summary>
	/// Past the level's end, then off the screen, which finishes the run.
	/// </summary>
	internal static readonly string[] OffTheScreen = { "place " + Bike + " 91 0", "frames 30", "place " + Bike + " 130 0", "frames 30", "place " + Bike + " 200 0", "frames 60" };

	/// <summary>
	/// Every question is put by the personal assistant, whoever the caller names.
	/// </summary>
	internal static string Asked()
	{
		return UIQuestionCharacter.Instance.characters[(int)UIQuestionCharacter.Character.personalAssistant].messageText.Text;
	}

	[Fact]
	public void TheLevelListsShowLockTrophyAndBestTimeAndALockedLevelSaysWhy()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		LevelDef first = LevelMgr.GetLevelByID(1);
		first.IsCompleted = true;
		first.BestTime = 12.5f;
		first.BestTrophy = LevelDef.Trophies.Silver;
		LevelMgr.GetLevelByID(101).NewState = LevelDef.NewStates.Rewarded;

		// The first entry's intro shows level 9 unlocked a while, then locks it and scrolls back.
		Play.Run("goto Levels", "frames 60");
		Assert.Equal(0f, Commands.Find("Levels/Pages/Page1/anim").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime);
		Play.Run("frames 120");
		FELevels groups = Commands.Find("Levels").GetComponent<FELevels>();
		FELevelPage group = Commands.Find("Levels/Pages/Page0").GetComponent<FELevelPage>();
		Assert.Equal(Formatter.FormatTime(12.5f), groups.textBestTime.Text);
		Assert.False(group.lockObject.activeSelf);
		Assert.True(group.trophies[0].gameObject.activeSelf);
		Assert.False(group.trophyObjects[2].activeSelf);

		Play.Run("send Levels OnPlay", "frames 120", "send SubLevels/Pages IncDecPage 2", "frames 60");
		// A page's day sits centred under its title, also on a page set up while scrolled away.
		Transform day = Commands.Find("SubLevels/Pages/Page2/Day").transform;
		Assert.Equal(Commands.Find("SubLevels/Pages/Page2/NameBacking").GetComponent<EKTextBackground>().GetHCenterAtY(day.position.y), day.position.x, 2);
		Play.Run("send SubLevels OnPlay", "frames 60");
		Assert.True(Commands.Find("SubLevels/Pages/Page2").GetComponent<FELevelPage>().lockObject.activeSelf);
		Assert.Equal(Language.Get("UnlockCompletePrevious"), Asked());

		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60", "send SubLevels/Pages IncDecPage -1", "frames 60", "send SubLevels OnPlay", "frames 60");
		Assert.Equal(Language.Get(FESetup.FreeUpgradeAvailable() ? "FreeUpgradeText" : "PaidUpgradeText"), Asked());
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60");
		Assert.Equal("Upgrade", Play.Screen);

		// A bike already owned that reaches the level is offered instead of an upgrade.
		EKBikeMgr.GetBikeByID(1).Give(false);
		// Back from the upgrade passes the garage by, to the level list.
		Play.Run("back", "frames 180");
		Assert.Equal("SubLevels", Play.Screen);
		Play.Run("send SubLevels OnPlay", "frames 60");
		Assert.Equal(string.Format(Language.Get("ChangeBikeText"), EKBikeMgr.GetBikeByID(1).Name), Asked());
	}

	[Fact]
	public void PlayingALevelLoadsItSetsUpTheRiderAndRunsTheStartStates()
	{
		if (Isolated.Run(this)) return;
		List<string> states = new List<string>();
		EKGameState.onInitLevel += () => states.Add("InitLevel");
		EKGameState.onRestart += () => states.Add("Restart");
		EKGameState.onPreRun += () => states.Add("PreRun");
		EKGameState.onStartRun += position => states.Add("StartRun");
		Play.ToMain();
		Play.Run("goto Levels", "frames 180", "send Levels OnPlay", "frames 90", "send SubLevels OnPlay", "frames 120");
		Assert.Equal(new[] { "InitLevel", "Restart", "PreRun" }, states);
		Assert.Equal("HUD", Play.Screen);
		Assert.True(UtilsScene.IsSceneLoaded("Canyon1"));
		Assert.True(UtilsScene.IsSceneLoaded("Desert"));
		Assert.True(EKGame.Pridevel.gameObject.activeInHierarchy);
		Assert.Same(EKBikeMgr.SelectedBike, EKGame.Pridevel.Bike.bikeDef);
		Assert.Same(EKGame.Pridevel.Bike, EKGame.Pridevel.Man.GetBike());
		Assert.Equal(0f, EKGame.Pridevel.Bike.bikeBody.transform.position.x);

		// The run starts once the camera's fly-in is over.
		Play.Run("frames 400");
		Assert.Equal(new[] { "InitLevel", "Restart", "PreRun", "StartRun" }, states);
	}

	[Fact]
	public void AGroupWithoutDaysPlaysItsOwnLevel()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		LevelMgr.GetLevelByID(150).Give(false);
		// The first bike does not reach it, so it is not played.
		Play.Run("goto Levels", "frames 180", "send Levels/Pages IncDecPage 1", "frames 60", "send Levels OnPlay", "frames 120");
		Assert.False(UtilsScene.IsSceneLoaded("Arena1"));
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 120", "back", "frames 120");
		EKBikeMgr.GetBikeByID(3).Give(false);
		EKBikeMgr.SelectedBikeID = 3;
		Play.Run("send Levels/Pages IncDecPage 1", "frames 60", "send Levels OnPlay", "frames 120");
		Assert.Equal(150, LevelMgr.CurSelectedLevelID);
		Assert.True(UtilsScene.IsSceneLoaded("Arena1"));
	}

	[Fact]
	public void AxesHudButtonsAndTouchesDriveTheBikeAndTheClockStartsOnFirstThrottle()
	{
		if (Isolated.Run(this)) return;
		ToRun();
		EKBike bike = EKGame.Pridevel.Bike;
		Rigidbody2D rear = bike.wheelEKBikeWheels[(int)WheelPos.Rear].GetComponent<Rigidbody2D>();
		Play.Run("contact " + Bike + "/RearWheel Canyon1(Clone)/Ground", "frames 30");
		Assert.Equal(0f, FEHUD.Instance.GetTime());
		Assert.True(bike.GetMotorTorque(WheelPos.Rear) > 0f);

		Play.Run("axis Horizontal 1", "contact " + Bike + "/RearWheel Canyon1(Clone)/Ground", "frames 2");
		Assert.True(bike.currentEngineAcceleration > 0f);
		Assert.Equal(0f, bike.GetMotorTorque(WheelPos.Rear));
		Assert.True(rear.angularVelocity < 0f);
		Play.Run("frames 30");
		Assert.True(FEHUD.Instance.GetTime() > 0f);

		// The brake button at the bottom left, then the throttle pad's right half.
		Play.Run("axis Horizontal 0", "place " + Bike + "/RearWheel 0 0 0 0", "contact " + Bike + "/RearWheel Canyon1(Clone)/Ground", "touch 200 200 down", "frames 5");
		Assert.True(bike.currentEngineAcceleration < 0f);
		// The developer's grounded markers: drawn on the rear wheel, not on the fore wheel in the air.
		Assert.True(Commands.Find(Bike + "/RearWheel/Grounded").GetComponent<SpriteRenderer>().enabled);
		Assert.False(Commands.Find(Bike + "/ForeWheel/Grounded").GetComponent<SpriteRenderer>().enabled);
		Play.Run("touch 200 200 up", "frames 2", "place " + Bike + "/RearWheel 0 0 0 0", "contact " + Bike + "/RearWheel Canyon1(Clone)/Ground", "touch 1500 500 down", "frames 5");
		Assert.True(bike.currentEngineAcceleration > 0f);
		// The throttle while rolling back brakes the wheel.
		Play.Run("place " + Bike + "/Body 5 0 -6 0", "contact " + Bike + "/RearWheel Canyon1(Clone)/Ground", "frames 1");
		Assert.Equal(1f, bike.wheelEKBikeWheels[(int)WheelPos.Rear].brake);

		// In the air the pedals lean the bike and the rider: back on the throttle, forward on the brake.
		Play.Run("place " + Bike + " 5 6", "frames 10");
		Assert.Equal(1f, bike.rotateDir);
		Assert.Equal(EKLeanValues.Leans.Backwards, EKGame.Pridevel.Man.lean);
		Assert.True(bike.bikeBody.angularVelocity > 0f);
		Play.Run("touch 1500 500 up", "frames 2", "touch 300 500 down", "frames 10");
		Assert.Equal(-1f, bike.rotateDir);
		Assert.Equal(EKLeanValues.Leans.Forwards, EKGame.Pridevel.Man.lean);
	}

	[Fact]
	public void TheRunPausesResumesRestartsAndQuitsToTheLevelList()
	{
		if (Isolated.Run(this)) return;
		ToRun();
		Play.Run("place " + Bike + " 30 0", "touch 100 980", "frames 60");
		Assert.Equal("Pause", Play.Screen);
		Assert.True(EKGameState.IsPaused());
		Assert.Equal(0f, Time.timeScale);

		Play.Run("send Pause OnResume", "frames 60");
		Assert.Equal("HUD", Play.Screen);
		Assert.False(EKGameState.IsPaused());
		Assert.Equal(1f, Time.timeScale);

		Play.Run("touch 100 980", "frames 60", "send Pause OnRestart", "frames 60");
		Assert.Equal("HUD", Play.Screen);
		Assert.Equal(0f, EKGame.Pridevel.Bike.transform.position.x);
		Assert.Equal(1f, Time.timeScale);

		Play.Run("touch 100 980", "frames 60", "send Pause OnQuit", "frames 120");
		Assert.Equal("SubLevels", Play.Screen);
		Assert.False(Commands.Find("Canyon1(Clone)").activeSelf);
		Assert.False(EKGame.Pridevel.gameObject.activeSelf);
		Assert.Equal(1, LevelMgr.GetLevelByID(1).QuitCount);
	}

	[Fact]
	public void FinishingSavesTheRunUnlocksTheNextLevelAndGivesTheTrophyASlowerFinishKeepsTheBestTime()
	{
		if (Isolated.Run(this)) return;
		System.IO.StringWriter log = Play.CaptureLog();
		ToRun();
		LevelDef level = LevelMgr.GetLevelByID(1);
		int coins = CurrencyManager.Amount(Currencies.Coins);
		RideToTheEnd(60);
		Assert.Equal("Trophies", Play.Screen);
		Assert.True(level.IsCompleted);
		Assert.True(LevelMgr.GetLevelByID(101).Owned);
		Assert.Equal(LevelDef.NewStates.Given, LevelMgr.GetLevelByID(101).NewState);
		float best = level.BestTime;
		Assert.InRange(best, 1f, 2f);

		// The first end of a run explains the goals before handing them out.
		Play.Run("frames 300", "send Trophies OnAwardCoins", "frames 240", "send Trophies Continue", "frames 120", "send QuestionCharacter OnAnswer 1", "frames 400", "send Goals Continue", "frames 120");
		Assert.Equal("Results", Play.Screen);
		Assert.Equal(LevelDef.Trophies.Bronze, level.BestTrophy);
		Assert.Equal(coins + level.GetTrophyCoins(LevelDef.Trophies.Bronze), CurrencyManager.Amount(Currencies.Coins));
		Assert.Contains("Fabric: PlaySound GainCoin", log.ToString());

		Play.Run("send Results OnContinue", "frames 300", "send SubLevels/Pages IncDecPage -1", "frames 60", "send SubLevels OnPlay", "frames 500");
		coins = CurrencyManager.Amount(Currencies.Coins);
		RideToTheEnd(1200);
		Assert.Equal("Success", Play.Screen);
		Assert.Equal(best, level.BestTime);
		Assert.Equal(LevelDef.Trophies.Bronze, level.BestTrophy);
		Assert.Equal(coins, CurrencyManager.Amount(Currencies.Coins));
	}
}
