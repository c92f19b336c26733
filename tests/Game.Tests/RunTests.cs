/*
 * Drives whole runs of the first level through Play.Run command scripts, then checks the scoring
 * events, saved stats, coin and checkpoint totals and screens that follow. The scripts place bike
 * parts at coordinates, force contacts and triggers, step frames and tap the screen. ToTheJump,
 * Land and CrashOn are shared steps. ToTheJump carries the bike past the checkpoint to the ramp's
 * lip, Land sets it down past the jump's end at a chosen height, and CrashOn puts the helmet on a
 * named ground and taps on. Each test calls LevelTests.ToRun first, and any event handlers are
 * attached before that call so they see the whole run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunTests
{
	/// <summary>
	/// Scene paths of the bike, the rider's helmet and arm, and the loaded level; commands find
	/// objects by these paths, so they must match the scene hierarchy.
	/// </summary>
	const string Bike = "GameData/IxroTro/Bike";
	const string Head = "GameData/IxroTro/Man(Clone)/Body/Torso/Helmet";
	const string Arm = "GameData/IxroTro/Man(Clone)/Body/Torso/Arm";
	const string Level = "Canyon1(Clone)";

	/// <summary>
	/// Past the checkpoint to the jump's start, both wheels on the ground.
	/// </summary>
	internal static void ToTheJump()
	{
		// The first place at x 21 carries the bike past the checkpoint, which the checkpoint test
		// expects as its rewind point. Five frames later the bike is on the ground at the ramp's
		// start with forced contacts, then at x 45 and 4 higher. The wheels always sit 0.4 below
		// the body and 0.7 either side, the same layout Land uses.
		Play.Run("place " + Bike + "/Body 21 0", "frames 5", "place " + Bike + "/Body 40.5 0", "place " + Bike + "/RearWheel 39.8 -0.4 0 0", "place " + Bike + "/ForeWheel 41.2 -0.4 0 0",
			"contact " + Bike + "/RearWheel " + Level + "/Ground", "contact " + Bike + "/ForeWheel " + Level + "/Ground", "frames 5",
			"place " + Bike + "/Body 45 4", "place " + Bike + "/RearWheel 44.3 3.6 0 0", "place " + Bike + "/ForeWheel 45.7 3.6 0 0");
	}

	/// <summary>
	/// Past the jump's end, then both wheels down, at the height given.
	/// </summary>
	internal static void Land(float y)
	{
		// The body goes 0.4 above the given wheel height at x 61. Two frames let the placement
		// settle before the Landing contacts are forced, and five more let the landing be judged.
		// With y of -0.4 the body ends at 0, as at the ramp's start; with -5 it is well below the
		// jump's end.
		Play.Run("place " + Bike + "/Body 61 " + (y + 0.4f), "place " + Bike + "/RearWheel 60.3 " + y + " 0 0", "place " + Bike + "/ForeWheel 61.7 " + y + " 0 0", "frames 2",
			"contact " + Bike + "/RearWheel " + Level + "/Landing", "contact " + Bike + "/ForeWheel " + Level + "/Landing", "frames 5");
	}

	/// <summary>
	/// The rider's head on the ground, then a tap to go on to "Crashed".
	/// </summary>
	static void CrashOn(string ground)
	{
		// Sixty frames let the crash play out before the tap at 960, 540 moves on, and sixty more
		// let the Crashed screen appear.
		Play.Run("contact " + Head + " " + Level + "/" + ground, "frames 60", "touch 960 540", "frames 60");
	}

	[Fact]
	public void AFlipInTheAirAndALandingPastTheJumpAreScoredSavedAndRaised()
	{
		// The body runs only when Isolated.Run returns false.
		if (Isolated.Run(this)) return;
		List<EKPridevelStateAndScoring.RotationType> flips = new List<EKPridevelStateAndScoring.RotationType>();
		float airTime = 0f;
		bool grounded = false;
		// Handlers are attached before ToRun so none of the run's events are missed; they collect
		// each full rotation, the last jump's air time and whether the run ended grounded.
		EKPridevelStateAndScoring.onFullRotation += type => flips.Add(type);
		EKPridevelStateAndScoring.onJumpCompleted += (time, height, bike) => airTime = time;
		EKGameState.onEndRunGrounded += () => grounded = true;
		LevelTests.ToRun();
		ToTheJump();
		// Holding the touch at 1500, 500 for 300 frames in the air makes one backward rotation,
		// and those frames account for the air time of about 5 checked below.
		Play.Run("touch 1500 500 down", "frames 300", "touch 1500 500 up");
		Land(-0.4f);
		Assert.Equal(new[] { EKPridevelStateAndScoring.RotationType.backward }, flips);
		Assert.InRange(airTime, 4.9f, 5.1f);
		Assert.True(grounded);
		// The saved stats must agree with the events: the longest air time equals the jump event's
		// time exactly, and the longest successful jump equals the selected bike's own record.
		Assert.Equal(airTime, TDPlayerPrefs.GetFloat("StatLongestAirTime"));
		Assert.Equal(1, TDPlayerPrefs.GetInt("StatBackwardFlips"));
		Assert.Equal(0, TDPlayerPrefs.GetInt("StatForwardFlips"));
		Assert.InRange(TDPlayerPrefs.GetFloat("StatGreatestHeightReached"), 13f, 13.2f);
		Assert.Equal(1, TDPlayerPrefs.GetInt("StatJumpsAttempted"));
		Assert.True(TDPlayerPrefs.GetFloat("StatLongestSuccessfulJump") > 0f);
		Assert.Equal(TDPlayerPrefs.GetFloat("StatLongestSuccessfulJump"), EKBikeMgr.SelectedBike.LongestSuccessfulJump);
	}

	[Fact]
	public void ALandingBelowTheJumpsEndIsNoSuccessAndTheHeadMayTouchOnlyGroundMadeForIt()
	{
		if (Isolated.Run(this)) return;
		bool grounded = false;
		EKGameState.onEndRunGrounded += () => grounded = true;
		LevelTests.ToRun();
		ToTheJump();
		// Thirty frames in the air, then Land(-5) sets the bike below the jump's end, so the run
		// is not ended grounded and no successful distance is saved.
		Play.Run("frames 30");
		Land(-5f);
		Assert.False(grounded);
		Assert.Equal(0f, TDPlayerPrefs.GetFloat("StatLongestSuccessfulJump"));

		// Helmet contact with Box keeps the rider on the bike, while contact with Ground throws
		// him off and counts one crash.
		Play.Run("contact " + Head + " " + Level + "/Box", "frames 5");
		Assert.True(EKGame.Pridevel.Man.OnBike);
		Play.Run("contact " + Head + " " + Level + "/Ground", "frames 5");
		Assert.False(EKGame.Pridevel.Man.OnBike);
		Assert.Equal(1, TDPlayerPrefs.GetInt("StatTotalCrashes"));
	}

	[Fact]
	public void CoinsPickedAddToTheHudTotalAndAreBankedOnACrash()
	{
		if (Isolated.Run(this)) return;
		LevelTests.ToRun();
		// Coin1 is worth 10, as the restart test shows, so Coin3 makes up the other 50 of the HUD
		// total. Until the run ends, the coin balance stays 0.
		Play.Run("trigger " + Level + "/Coin1 " + Bike + "/CoinCollider", "trigger " + Level + "/Coin3 " + Bike + "/CoinCollider", "frames 30");
		Assert.Equal(60, FEHUD.Instance.GetCollectedCoinsValue());
		Assert.False(Commands.Find(Level + "/Coin1").activeSelf);
		Assert.True(Commands.Find("GameData/PickupEffects/Effect1").activeSelf);
		Assert.Equal(0, CurrencyManager.Amount(Currencies.Coins));

		// The crash banks the HUD total, taking the balance from 0 to 60.
		CrashOn("Ground");
		Assert.Equal(60, CurrencyManager.Amount(Currencies.Coins));
	}

	[Fact]
	public void TheHudTotalIsBankedOnceEachOnRestartQuitAndTheEndOfTheRunAndRestartBringsTheCoinsBack()
	{
		if (Isolated.Run(this)) return;
		LevelTests.ToRun();
		string coin = "trigger " + Level + "/Coin1 " + Bike + "/CoinCollider";
		// OnRestart banks the single 10-coin pickup, clears the HUD total and brings Coin1 back
		// for the next attempt.
		Play.Run(coin, "frames 5", "send HUD OnRestart", "frames 30");
		Assert.Equal(10, CurrencyManager.Amount(Currencies.Coins));
		Assert.Equal(0, FEHUD.Instance.GetCollectedCoinsValue());
		Assert.True(Commands.Find(Level + "/Coin1").activeSelf);

		// The same pickup again, then the tap at 100, 980 and the Pause screen's OnQuit bank it:
		// 10 + 10 = 20.
		Play.Run(coin, "frames 5", "touch 100 980", "frames 60", "send Pause OnQuit", "frames 120");
		Assert.Equal(20, CurrencyManager.Amount(Currencies.Coins));

		// A fresh run starts from the sub-level list, and 500 frames let it load before the third
		// pickup.
		Play.Run("send SubLevels OnPlay", "frames 500", coin);
		LevelTests.RideToTheEnd(60);
		Play.Run("frames 300", "send Trophies OnAwardCoins", "frames 240", "send Trophies Continue", "frames 120");
		LevelDef level = LevelMgr.GetLevelByID(1);
		// The expected balance is 20 from before, plus 10 from this run's coin, plus the bronze
		// trophy coins of level 1, each pickup banked once.
		Assert.Equal(30 + level.GetTrophyCoins(LevelDef.Trophies.Bronze), CurrencyManager.Amount(Currencies.Coins));
	}

	[Fact]
	public void AnEjectionCrashesAndCrashedRewindsToTheCheckpointTheFirstOneFree()
	{
		if (Isolated.Run(this)) return;
		Vector2 crashedAt = Vector2.zero;
		EKGameState.onCrash += (position, bike) => crashedAt = position;
		LevelTests.ToRun();
		// The throttle is held for 10 frames with the rear wheel forced onto the ground before the
		// jump.
		Play.Run("touch 1500 500 down", "contact " + Bike + "/RearWheel " + Level + "/Ground", "frames 10", "touch 1500 500 up");
		ToTheJump();
		Play.Run("frames 30");
		CrashOn("Landing");
		// The HUD time at the crash is kept so the rewind can be checked: afterwards the time must
		// lie between 0.1 and half this value.
		float crashTime = FEHUD.Instance.GetTime();
		Assert.NotEqual(Vector2.zero, crashedAt);
		Assert.Equal(1, TDPlayerPrefs.GetInt("StatTotalCrashes"));
		Assert.Equal(1, LevelMgr.GetLevelByID(1).CrashCount);
		Assert.True(TDPlayerPrefs.GetFloat("StatLongestCrashedDistance") > 0f);
		// The first crash past the checkpoint asks the checkpoint help question, and one
		// checkpoint, the free one, is held.
		Assert.Equal(Language.Get("CheckpointHelp"), LevelTests.Asked());
		Assert.Equal(1, CurrencyManager.Amount(Currencies.Checkpoints));

		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60");
		Assert.True(Commands.Find("Crashed/checkPtBtn").activeSelf);
		// Using the checkpoint spends it, seats the rider again and puts the body back at x 21,
		// the first place ToTheJump passes through.
		Play.Run("send Crashed OnCheckpoint", "frames 2");
		Assert.Equal(0, CurrencyManager.Amount(Currencies.Checkpoints));
		Assert.True(EKGame.Pridevel.Man.OnBike);
		Assert.Equal(21f, EKGame.Pridevel.Bike.bikeBody.position.x);
		Assert.InRange(FEHUD.Instance.GetTime(), 0.1f, crashTime / 2f);
		Play.Run("frames 120");
		// After 120 frames play has gone back to the HUD.
		Assert.Equal("HUD", Play.Screen);
	}

	[Fact]
	public void WithNoCheckpointLeftCrashedOffersToBuySomeAndBeforeTheJumpOnlyARestart()
	{
		if (Isolated.Run(this)) return;
		LevelTests.ToRun();
		// The throttle let go long enough that no help on the accelerator is due.
		Play.Run("touch 1500 500 down", "contact " + Bike + "/RearWheel " + Level + "/Ground", "frames 10", "touch 1500 500 up", "frames 70", "place " + Bike + "/Body 21 0", "frames 5");
		CrashOn("Ground");
		float played = EKGameState.PlayTime;
		Assert.True(played > 0f);
		// With the bike at x 21 and no checkpoint held, Crashed shows only the restart button.
		Assert.True(Commands.Find("Crashed/restartButton").activeSelf);
		Assert.False(Commands.Find("Crashed/checkPtBtn").activeSelf);
		Assert.Equal(0, CurrencyManager.Amount(Currencies.Checkpoints));
		Play.Run("send Crashed OnRestart", "frames 60");
		Assert.Equal("HUD", Play.Screen);
		// Restart puts the body back at x 0, the level's start.
		Assert.Equal(0f, EKGame.Pridevel.Bike.bikeBody.position.x);
		// The crashed run's time counts once in the total play time, not again at the restart.
		Assert.Equal(played, EKGameState.PlayTime);

		// The free checkpoint was had before; no video is offered, none being available, and the
		// store does not take payment.
		TDPlayerPrefs.SetInt("FreeCheckpointsAwarded", 1);
		// This second crash is past the jump. With nothing held, OnCheckpoint asks to buy or watch
		// a video, and answer 1 leaves the balance at 0 and the rider off the bike.
		ToTheJump();
		Play.Run("frames 30");
		CrashOn("Landing");
		Play.Run("send Crashed OnCheckpoint", "frames 60");
		Assert.Equal(Language.Get("BuyRetriesOrWatchAdvert"), LevelTests.Asked());
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60");
		Assert.Equal(0, CurrencyManager.Amount(Currencies.Checkpoints));
		Assert.False(EKGame.Pridevel.Man.OnBike);
	}

	[Fact]
	public void ThePowerUpIsFreeOnceThenCostsCoins()
	{
		if (Isolated.Run(this)) return;
		LevelTests.ToRun();
		// Bike 1 is given before the first crash; after the restart, the power-up help question is
		// asked.
		EKBikeMgr.GetBikeByID(1).Give(false);
		CrashOn("Ground");
		Play.Run("send Crashed OnRestart", "frames 60");
		Assert.Equal(Language.Get("SuperStrengthHelp"), LevelTests.Asked());
		// The tap at 580, 980 takes the power-up. This first one is free: the rider becomes
		// invincible, control comes back, and helmet contact with Ground no longer throws him.
		Play.Run("touch 580 980", "frames 60");
		Assert.True(EKGame.Pridevel.Man.IsInvincible);
		Assert.True(EKControl.allowControl);
		Play.Run("contact " + Head + " " + Level + "/Ground", "frames 5");
		Assert.True(EKGame.Pridevel.Man.OnBike);

		// One coin more than the power-up's price, so after paying the balance is exactly 1.
		CurrencyManager.Reward(Currencies.Coins, FEHUD.powerUpCost + 1, "Test");
		Play.Run("send HUD OnRestart", "frames 60");
		// A restart drops invincibility, and the second tap buys it again.
		Assert.False(EKGame.Pridevel.Man.IsInvincible);
		Play.Run("touch 580 980", "frames 60");
		Assert.True(EKGame.Pridevel.Man.IsInvincible);
		Assert.Equal(1, CurrencyManager.Amount(Currencies.Coins));

		// But an arm kept on the ground for a second throws him off: he is stuck. The stand-in
		// lets him fall, so the contact is delivered again each frame.
		for (int i = 0; i < 70; i++)
			Play.Run("contact " + Arm + " " + Level + "/Ground", "frames 1");
		// Invincible or not, the rider is thrown by the held arm contact, and tapping on reaches
		// Crashed.
		Assert.False(EKGame.Pridevel.Man.OnBike);
		Play.Run("touch 960 540", "frames 60");
		Assert.Equal("Crashed", Play.Screen);
	}

	[Fact]
	public void ThePowerUpNeedsACrashOffTheJumpAndWithTooFewCoinsOffersTheShop()
	{
		if (Isolated.Run(this)) return;
		LevelTests.ToRun();
		EKBikeMgr.GetBikeByID(1).Give(false);
		// Marking the free power-up as already given makes the later tap cost coins.
		TDPlayerPrefs.SetInt("FreeSuperStrengthsGiven", 1);
		ToTheJump();
		CrashOn("Landing");
		// A Landing crash straight after ToTheJump does not meet the power-up conditions; the next
		// crash, on Ground after a restart, does.
		Assert.False(EKPridevelStateAndScoring.InvincibilityConditionsMet);

		// Past the word on the free checkpoint, and restart.
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60", "send Crashed OnRestart", "frames 60");
		CrashOn("Ground");
		Assert.True(EKPridevelStateAndScoring.InvincibilityConditionsMet);
		Play.Run("send Crashed OnRestart", "frames 60", "touch 580 980", "frames 60");
		// With no coins the tap asks NotEnoughCoins and withholds control while the question
		// shows. Answer 2 gives control back without the power-up, and answer 1 to the same
		// question, asked again, opens the Shop.
		Assert.Equal(Language.Get("NotEnoughCoins"), LevelTests.Asked());
		Assert.False(EKControl.allowControl);
		Play.Run("send QuestionCharacter OnAnswer 2", "frames 60");
		Assert.True(EKControl.allowControl);
		Assert.False(EKGame.Pridevel.Man.IsInvincible);
		Play.Run("touch 580 980", "frames 60");
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60");
		Assert.Equal("Shop", Play.Screen);
	}
}
