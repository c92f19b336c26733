using UnityEngine;
using Xunit;

public class LevelObjectTests
{
	const string Bike = "GameData/IxroTro/Bike";
	const string Torso = "GameData/IxroTro/Man(Clone)/Body/Torso";
	const string Level = "Canyon1(Clone)/";

	/// <summary>
	/// Into the first level's run past the first-run tip, riding: the throttle and the rear wheel on
	/// the ground.
	/// </summary>
	static void Ride()
	{
		Play.ToMain();
		Play.Run("goto Levels", "frames 180", "send Levels OnPlay", "frames 90", "send SubLevels OnPlay", "frames 500", "send QuestionCharacter OnAnswer 1", "frames 60",
			"axis Horizontal 1", "contact " + Bike + "/RearWheel " + Level + "Ground", "frames 30", "axis Horizontal 0");
	}

	static string Asked()
	{
		UIQuestionCharacter.CharacterDef assistant = UIQuestionCharacter.Instance.characters[(int)UIQuestionCharacter.Character.personalAssistant];
		return Commands.Find("QuestionCharacter").activeSelf ? assistant.messageText.Text + "|" + assistant.messageTextLow.Text : null;
	}

	static T Find<T>(string path)
	{
		return Commands.Find(Level + path).GetComponent<T>();
	}

	[Fact]
	public void TheSpeedAndRotationTutorialsShowUntilWatchedAndStayWatchedOnTheNextRunAndLaunch()
	{
		if (Isolated.Run(this)) return;
		Ride();
		// The first run gave the trophy tip instead; the restart's run starts with the speed tutorial.
		Play.Run("touch 100 980", "frames 60", "send Pause OnRestart", "frames 200");
		Assert.StartsWith(Language.Get("SpeedControlsPad"), Asked());
		Play.Run("axis Horizontal 1", "frames 30", "axis Horizontal 0", "frames 60");
		Assert.Null(Asked());
		Assert.True(EKTutorial.SpeedTutorialWatched);

		// The camera's flash in the jump starts the rotation tutorial: time slows, a copy of the
		// rider is turned back, then forward, then steadied.
		Play.Run("place " + Bike + " 41 2", "frames 5", "trigger " + Level + "Flash " + Bike, "frames 30");
		Assert.EndsWith(Language.Get("RotationControls1Pad"), Asked());
		Assert.Equal(0.05f, Time.timeScale, 4);
		Play.Run("axis Horizontal 1", "frames 120", "axis Horizontal 0", "frames 60");
		Assert.EndsWith(Language.Get("RotationControls2Pad"), Asked());
		Play.Run("axis Horizontal -1", "frames 120", "axis Horizontal 0", "frames 120");
		Assert.EndsWith(Language.Get("RotationControls3Pad"), Asked());
		Play.Run("axis Horizontal 1", "frames 30", "axis Horizontal 0", "frames 120");
		Assert.True(EKTutorial.RotationTutorialWatched);
		Assert.False(EKTutorial.IsInTutorial);
		Assert.Equal(1f, Time.timeScale);

		// The next run asks nothing, in the jump neither.
		Play.Run("touch 100 980", "frames 60", "send Pause OnRestart", "frames 200");
		Assert.True(EKGameState.AreMidRun());
		Assert.Null(Asked());
		Play.Run("place " + Bike + " 41 2", "frames 5", "trigger " + Level + "Flash " + Bike, "frames 30");
		Assert.Null(Asked());

		// The next launch: the game saves as it goes to the background, a new boot reads the file.
		EngineLoop.Broadcast("OnApplicationPause", true);
		EngineLoop.Reset();
		TDPlayerPrefs.Store.DeleteAll();
		TDPlayerPrefs.DoLoad();
		Ride();
		Assert.Equal("HUD", Play.Screen);
		Assert.True(EKTutorial.SpeedTutorialWatched);
		Assert.True(EKTutorial.RotationTutorialWatched);
	}

	[Fact]
	public void ACrashClosesTheSpeedPromptAndABackPressInTheRotationTutorialQuitsTheLevel()
	{
		if (Isolated.Run(this)) return;
		Ride();
		Play.Run("touch 100 980", "frames 60", "send Pause OnRestart", "frames 200");
		Assert.Equal(0.4f, EKTutorialFade.CurFadeCol.r, 4);
		// A crash closes the prompt and clears the fade; a closed prompt counts as watched.
		Play.Run("trigger " + Level + "KillTrigger " + Torso, "frames 60");
		Assert.Null(Asked());
		Assert.Equal(1f, EKTutorialFade.CurFadeCol.r);
		Play.Run("send HUD OnRestart", "frames 200");
		Assert.Null(Asked());

		Play.Run("place " + Bike + " 41 2", "frames 5", "trigger " + Level + "Flash " + Bike, "frames 30");
		Assert.EndsWith(Language.Get("RotationControls1Pad"), Asked());
		Play.PressBack();
		Play.Run("frames 200");
		Assert.Equal("SubLevels", Play.Screen);
		Assert.False(EKTutorial.RotationTutorialWatched);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheJumpIntroductionShowsTheLevelAndTheGoldTipComesWhenGoldIsOutOfReach()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		EKTutorial.SilverTutorialWatched = EKTutorial.SpeedTutorialWatched = EKTutorial.RotationTutorialWatched = true;
		// The camera's fly-in stops for the jump's introduction; a touch goes on.
		Play.Run("goto Levels", "frames 180", "send Levels OnPlay", "frames 90", "send SubLevels OnPlay", "frames 120", "send GameCamera ShowJumpIntro", "frames 10");
		LevelDef level = LevelMgr.CurrentLevel;
		level.IsCompleted = true;
		level.BestTime = 12f;
		level.BestTrophy = LevelDef.Trophies.Silver;
		FEJumpIntroduction intro = Commands.Find("HUD/JumpIntro").GetComponent<FEJumpIntroduction>();
		Assert.True(intro.jumpIntroScreen.activeSelf);
		Assert.Equal(level.Location, intro.locationText.Text);
		Assert.Equal(level.Distance, intro.distanceText.Text);
		Play.Run("touch 1500 500", "frames 10", "send HUD/JumpIntro IntroHidden", "frames 300");
		Assert.False(intro.jumpIntroScreen.activeSelf);
		Assert.True(EKGameState.AreMidRun());

		LevelTests.RideToTheEnd(600);
		Play.Run("send Success OnNext", "frames 60");
		Assert.StartsWith(Language.Get("TrophyGoldWarning"), Asked());
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 120");
		Assert.True(EKTutorial.GoldTutorialWatched);
		Assert.NotEqual("Success", Play.Screen);
	}

	[Fact]
	public void TheLevelObjectsReactToTheBikeFeedTheStatsAndResetOnRestart()
	{
		if (Isolated.Run(this)) return;
		Ride();
		LevelBreakable fence = Find<LevelBreakable>("Fence");
		GameObject box = Commands.Find(Level + "Box");
		int boxLayer = box.layer;
		WheelJoint2D spring = Find<WheelJoint2D>("Trampoline");
		Transform[] balls = Find<LevelObjectCannon>("Cannon").GetComponentsInChildren<Transform>(true);

		Play.Run("place " + Bike + "/Body 25 0 8 0", "trigger " + Level + "Fence " + Bike + "/Body");
		Assert.True(fence.collideWithMe.isTrigger);
		Play.Run("contact " + Level + "Box " + Bike + "/ForeWheel", "frames 2", "contact " + Level + "Box " + Bike + "/ForeWheel", "frames 10");
		Assert.NotEqual(boxLayer, box.layer);
		// The rider passes through the hoop, and its burning rim sets him alight.
		ParticleSystem flames = Commands.Find(Torso + "/Flames").GetComponent<ParticleSystem>();
		Play.Run("trigger " + Level + "RingOfFire/Middle " + Torso, "contact " + Level + "RingOfFire/Flames " + Torso);
		Assert.Equal(1, LevelRingOfFire.RingsOfFireJumpedThrough);
		Assert.True(flames.enableEmission);
		GameObject closedGate = Commands.Find(Level + "Gate/Closed");
		Play.Run("trigger " + Level + "Gate " + Bike);
		Assert.False(closedGate.activeSelf);
		// The trampoline's bed gives under the bike, and its spring stiffens to throw it back.
		Play.Run("contact " + Level + "Trampoline/Bed " + Bike + "/RearWheel", "frames 2", "place " + Level + "Trampoline/Bed 66 -0.7", "frames 2");
		Assert.Equal(10f, spring.suspension.frequency);
		// The cannon fires once the bike has set off.
		Play.Run("frames 120");
		Assert.Contains(balls, ball => ball.name == "CannonBall(Clone)" && ball.gameObject.activeSelf);

		Play.Run("trigger " + Level + "KillTrigger " + Torso, "frames 10");
		Assert.False(EKGame.Pridevel.Man.OnBike);
		Assert.Equal(1, EKGameState.TotalCrashes);
		Assert.Equal(1, LevelMgr.CurrentLevel.CrashCount);

		Play.Run("send HUD OnRestart", "frames 10");
		Assert.False(fence.collideWithMe.isTrigger);
		Assert.Equal(boxLayer, box.layer);
		Assert.Equal(new Vector3(30f, -0.2f, 0f), box.transform.position);
		Assert.Equal(2f, spring.suspension.frequency);
		Assert.False(flames.enableEmission);
		Assert.True(closedGate.activeSelf);
		Assert.DoesNotContain(balls, ball => ball.name == "CannonBall(Clone)" && ball.gameObject.activeSelf);
		Play.Run("trigger " + Level + "RingOfFire/Middle " + Torso);
		Assert.Equal(2, LevelRingOfFire.RingsOfFireJumpedThrough);
	}

	[Fact]
	public void AHardEnoughHitDentsTheCarUntilARestart()
	{
		if (Isolated.Run(this)) return;
		Ride();
		GameObject intact = Commands.Find(Level + "Car/Intact");
		GameObject damaged = Commands.Find(Level + "Car/Damaged");
		Play.Run("contact " + Level + "Car " + Bike + "/Body 2");
		Assert.True(intact.activeSelf);
		Assert.False(damaged.activeSelf);
		Play.Run("contact " + Level + "Car " + Bike + "/Body 5");
		Assert.False(intact.activeSelf);
		Assert.True(damaged.activeSelf);
		Play.Run("send HUD OnRestart", "frames 10");
		Assert.True(intact.activeSelf);
		Assert.False(damaged.activeSelf);
	}

	[Fact]
	public void TheSoundTriggersPlayAndStopTheirEventsAsTheBikePasses()
	{
		if (Isolated.Run(this)) return;
		Ride();
		Fabric.EventManager sound = Fabric.EventManager.Instance;
		GameObject stingers = UtilsMonoSceneSingleton<SoundMgr>.Instance.soundManagerGameObject;
		// The drama stinger plays only past the last ramp's trigger.
		Play.Run("trigger " + Level + "DramaAudio " + Bike);
		Assert.False(sound.IsEventActive("PreRampDrama", stingers));
		Play.Run("trigger " + Level + "LastRampAudio " + Bike, "trigger " + Level + "DramaAudio " + Bike);
		Assert.True(sound.IsEventActive("PreRampDrama", stingers));
		Play.Run("trigger " + Level + "DramaAudioEnd " + Bike);
		Assert.False(sound.IsEventActive("PreRampDrama", stingers));

		// The crowd is heard while the bike is in its zone.
		GameObject crowd = Commands.Find(Level + "CrowdAudio");
		Play.Run("trigger " + Level + "CrowdAudio " + Bike, "trigger " + Level + "CrowdAudio " + Bike + " stay");
		Assert.True(sound.IsEventActive("Crowd", crowd));
		Play.Run("trigger " + Level + "CrowdAudio " + Bike + " exit");
		Assert.False(sound.IsEventActive("Crowd", crowd));
	}

	[Fact]
	public void ARewindPutsBackWhatChangedAfterTheCheckpointAndKeepsWhatWasBrokenBefore()
	{
		if (Isolated.Run(this)) return;
		Ride();
		LevelBreakable fence = Find<LevelBreakable>("Fence");
		Rigidbody2D platform = Find<Rigidbody2D>("Platform");
		GameObject dust = Commands.Find(Level + "Platform/Dust");
		Play.Run("place " + Bike + "/Body 10 0 8 0", "trigger " + Level + "Fence " + Bike + "/Body", "place " + Bike + " 21 0", "frames 5");

		// Past the checkpoint the box is knocked along, the platform falls and its dust shows.
		Play.Run("contact " + Level + "Box " + Bike + "/ForeWheel", "place " + Level + "Box 33 0", "contact " + Level + "Platform " + Bike + "/RearWheel", "frames 10");
		Assert.False(platform.isKinematic);
		Assert.True(platform.transform.position.y < 1f);
		Assert.True(dust.activeSelf);

		EKGameState.Rewind();
		Play.Run("frames 2");
		Assert.Equal(new Vector3(30f, -0.2f, 0f), Commands.Find(Level + "Box").transform.position);
		Assert.True(platform.isKinematic);
		Assert.Equal(1f, platform.transform.position.y);
		Assert.False(dust.activeSelf);
		Assert.True(fence.collideWithMe.isTrigger);

		Play.Run("send HUD OnRestart", "frames 10");
		Assert.False(fence.collideWithMe.isTrigger);
	}

	[Fact]
	public void TheObjectsReactOnlyAsTheirRulesAllow()
	{
		if (Isolated.Run(this)) return;
		Ride();
		// Too slow a bike does not break the fence.
		Play.Run("place " + Bike + "/Body 25 0 2 0", "trigger " + Level + "Fence " + Bike + "/Body");
		Assert.False(Find<LevelBreakable>("Fence").collideWithMe.isTrigger);
		// A hoop or a loop counts the rider's torso, once a run; the bike's body is not counted.
		Play.Run("trigger " + Level + "RingOfFire/Middle " + Bike, "trigger " + Level + "RingOfFire/Middle " + Torso, "trigger " + Level + "RingOfFire/Middle " + Torso,
			"trigger " + Level + "LoopTheLoop " + Torso, "trigger " + Level + "LoopTheLoop " + Torso);
		Assert.Equal(1, LevelRingOfFire.RingsOfFireJumpedThrough);
		Assert.Equal(1, LevelLoopTheLoopTrigger.LoopTheLoopsCompleted);
		// The cannon holds its fire while the bike is close, and fires the other way once passed.
		LevelObjectCannon cannon = Find<LevelObjectCannon>("Cannon");
		Play.Run("place " + Bike + "/Body 80 0", "frames 60");
		Assert.DoesNotContain(cannon.GetComponentsInChildren<Rigidbody2D>(), ball => ball.gameObject.activeSelf);
		Play.Run("place " + Bike + "/Body 95 0", "frames 60");
		Rigidbody2D ball = Find<Rigidbody2D>("Cannon/CannonBall(Clone)");
		Assert.True(ball.velocity.x > 0f);
		// A ball that falls to the canyon's floor is gone.
		Play.Run("trigger " + Level + "CanyonFloor " + Level + "Cannon/CannonBall(Clone)");
		Assert.False(ball.gameObject.activeSelf);
		// An invincible rider rides through the kill trigger.
		EKGame.Pridevel.Man.IsInvincible = true;
		Play.Run("trigger " + Level + "KillTrigger " + Torso);
		Assert.True(EKGame.Pridevel.Man.OnBike);
	}

	[Fact]
	public void TheSnakeBoxFootballBoostSwitchesCameraTargetAndSceneryReactAndResetOnRestart()
	{
		if (Isolated.Run(this)) return;
		Ride();
		GameObject cape = EKGame.Pridevel.Man.capeVisual.gameObject;
		Animator snakes = Find<Animator>("snakeBox");
		int headers = 0;
		LevelFootball.onHeader += () => headers++;
		Rigidbody2D body = EKGame.Pridevel.Bike.bikeBody;
		GameObject crate = Commands.Find(Level + "Scenery/Crate1");
		Transform clouds = Commands.Find(Level + "Clouds").transform;
		SpriteRenderer flame = Find<SpriteRenderer>("RingOfFire/Flames/SpriteFlames/Image0");
		Sprite frame = flame.sprite;
		Assert.False(crate.activeSelf);

		// The cape touching the snake box hides it; the rider springs the box and earns its helmet.
		Play.Run("trigger " + Level + "snakeBox/Trigger GameData/IxroTro/Cape(Clone)", "trigger " + Level + "snakeBox/Trigger " + Torso);
		Assert.False(cape.activeSelf);
		Assert.True(snakes.GetBool("Collision"));
		Assert.False(EKHelmetMgr.GetHelmet(4).IsLocked);
		// A header counts once a run; the bike does not head.
		Play.Run("trigger " + Level + "Football " + Bike + "/Body", "trigger " + Level + "Football " + Torso, "trigger " + Level + "Football " + Torso);
		Assert.Equal(1, headers);
		// Near the camera target the camera frames it.
		Vector2 target;
		Assert.True(LevelSetup.GetHighestTargetInRange(new Vector2(70f, 0f), 15f, out target));
		Assert.Equal(new Vector2(75f, 9f), target);
		// Past the stands the crowd and the cannon are off; past the end the rider stands and the
		// bike's own throttle stops.
		EKGame.Pridevel.Bike.autoInputEnabled = true;
		Play.Run("trigger " + Level + "PastTheStands " + Bike + "/Body", "trigger " + Level + "StopInput " + Bike + "/Body");
		Assert.False(Commands.Find(Level + "CrowdAudio").activeSelf);
		Assert.False(Find<LevelObjectCannon>("Cannon").enabled);
		Assert.False(EKGame.Pridevel.Bike.autoInputEnabled);
		Assert.Equal(EKLeanValues.Leans.StandForwards, EKGame.Pridevel.Man.lean);
		// The flames cycle their frames; the scenery shows as the camera nears it and the clouds
		// move ahead of it.
		Play.Run("place " + Bike + " 112 0", "frames 120");
		Assert.NotSame(frame, flame.sprite);
		Assert.True(crate.activeSelf);
		Assert.True(clouds.position.x > 0f);

		// The booster throws the bike forward once, then is off.
		Play.Run("place " + Bike + "/Body 38 0 0 0", "trigger " + Level + "Booster " + Bike + "/Body", "trigger " + Level + "Booster " + Bike + "/Body");
		Assert.Equal(new Vector2(80f, 30f) / body.mass, body.velocity);
		Assert.False(Find<Collider2D>("Booster").enabled);
		Play.Run("send HUD OnRestart", "frames 10");
		Assert.True(cape.activeSelf);
		Assert.True(snakes.GetBool("Reset"));
		Assert.True(Find<Collider2D>("Booster").enabled);
		Assert.Equal(0f, clouds.position.x);
		Play.Run("trigger " + Level + "Football " + Torso);
		Assert.Equal(2, headers);
	}
}
