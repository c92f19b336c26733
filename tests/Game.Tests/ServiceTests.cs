/*
 * Drives front-end features from the main menu and its Credits, Levels and Debug screens, reading
 * results from the captured log, saved preferences and scene components. It covers analytics
 * events, volume settings that last across a simulated relaunch, the replay and fire toggles, and
 * credit scrolling with feedback. It also covers poster loading and eviction, missing text keys,
 * the debug tuning tree and the ask-to-rate flow. Log capture starts before Play.ToMain so that
 * startup messages are kept.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	[Fact]
	public void GameEventsReachEveryPlatformAndATimedOneEndsWithItsDuration()
	{
		if (Isolated.Run(this)) return;
		StringWriter log = Play.CaptureLog();
		Play.ToMain();
		// Facebook takes events once the menu has set it up, so the menu is shown again.
		Play.Run("goto Credits", "frames 60", "back", "frames 60");

		string text = log.ToString();
		foreach (string platform in new[] { "Analytics: CustomEvent", "Facebook: LogAppEvent", "Flurry: logEvent", "Insights RecordEvent" })
			Assert.Contains(platform + " mainmenu_appear", text);
		// Flurry times the loading itself; the others get it once, at its end, with its duration.
		Assert.Contains("Flurry: logEvent Loading (timed)", text);
		Assert.Contains("Flurry: endTimedEvent Loading", text);
		// The platform that does not time the loading logs it exactly once, and that entry carries
		// a Duration parameter with a number.
		Assert.Single(Regex.Matches(text, "Analytics: CustomEvent Loading"));
		Assert.Matches(@"Analytics: CustomEvent Loading \[Duration, [0-9.]+\]", text);
	}

	[Fact]
	public void AVolumeRowSavesItsValueAndTheNextLaunchAppliesIt()
	{
		if (Isolated.Run(this)) return;
		StringWriter log = Play.CaptureLog();
		Play.ToMain();
		Play.Run("goto Credits", "frames 60");
		// The music slider reads 0.5 before any change.
		Assert.Equal(0.5f, Commands.Find("Credits/Music").GetComponent<EKVolumeRow>().slider.value);
		// SFX set to 0 shows up as the DynamicMixer/MuteSFX state, and Back plays its button
		// sound.
		Play.Run("send Credits/Music OnSliderChange 0.25", "send Credits/SFX OnSliderChange 0", "send Credits/Back OnClick");
		Fabric.EventManager sound = Fabric.EventManager.Instance;
		Assert.Equal(0.25f, sound.volumes["MusicVolume"]);
		Assert.Contains("DynamicMixer/MuteSFX", sound.states);
		Assert.Contains("Fabric: PlaySound BackButton", log.ToString());

		// The next launch: the game saves as it goes to the background, a new boot reads the file.
		EngineLoop.Broadcast("OnApplicationPause", true);
		// Reset, clearing the store and DoLoad mean the values can only come from the file when
		// Boot applies them.
		EngineLoop.Reset();
		TDPlayerPrefs.Store.DeleteAll();
		TDPlayerPrefs.DoLoad();
		GameStart.Boot();
		Assert.Equal(0.25f, Fabric.EventManager.Instance.volumes["MusicVolume"]);
		Assert.Contains("DynamicMixer/MuteSFX", Fabric.EventManager.Instance.states);
	}

	[Fact]
	public void ReplayAndFireTogglesFlipAndSaveAndShareWithNoReplayDoesNothing()
	{
		if (Isolated.Run(this)) return;
		StringWriter log = Play.CaptureLog();
		Play.ToMain();
		Play.Run("goto Credits", "frames 60");
		UIText replays = Commands.Find("Credits/RecordVideo/buttonText").GetComponent<UIText>();
		UIText fire = Commands.Find("Credits/Fire/buttonText").GetComponent<UIText>();
		// Replays start off and fire on; toggling flips both labels and saves RecordVideoL as 1
		// and ShowFire as 0. ShowFire is read with 1 as its default, so a missing key would not
		// pass.
		Assert.Equal("Video Replays Off", replays.Text);
		Assert.Equal("Fire On", fire.Text);

		Play.Run("send Credits/RecordVideo Toggle", "send Credits/Fire Toggle");
		Assert.Equal("Video Replays On", replays.Text);
		Assert.Equal(1, TDPlayerPrefs.GetInt("RecordVideoL"));
		Assert.Equal("Fire Off", fire.Text);
		Assert.Equal(0, TDPlayerPrefs.GetInt("ShowFire", 1));

		// After leaving Credits and entering it again, Share with no recording hides its
		// visibility child and logs neither a share event nor playback.
		Play.Run("back", "frames 60", "goto Credits", "frames 60", "send Credits/Share OnRelease");
		Assert.False(Commands.Find("Credits/Share/visibility").activeSelf);
		Assert.DoesNotContain("shared_video", log.ToString());
		Assert.DoesNotContain("PlayLastRecording", log.ToString());
	}

	[Fact]
	public void TheCreditsScrollAndFeedbackReachesHelpshift()
	{
		if (Isolated.Run(this)) return;
		// Feedback is only set up on a phone.
		Application.platform = RuntimePlatform.Android;
		StringWriter log = Play.CaptureLog();
		Play.ToMain();
		Play.Run("goto Credits", "frames 60");
		FECredits credits = Commands.Find("Credits").GetComponent<FECredits>();
		// ScrollPos runs from 1 at the top down to 0; after 660 frames it is part way, between 0.4
		// and 0.7.
		Assert.Equal(1f, credits.ScrollPos);
		Play.Run("frames 660");
		Assert.InRange(credits.ScrollPos, 0.4f, 0.7f);

		// The player's own scroll stops it until the wait has passed again.
		Play.Run("send Credits ScrollChanged", "frames 1");
		// The position is read one frame after the player's scroll, so the next 100 frames can
		// show no movement.
		float held = credits.ScrollPos;
		Play.Run("frames 100");
		Assert.Equal(held, credits.ScrollPos);
		Play.Run("frames 1300");
		// The further 1300 frames cover the wait and the rest of the scroll, ending at 0.
		Assert.Equal(0f, credits.ScrollPos);

		Play.Run("send Credits OnHelp");
		// The FAQ call is logged, which needs the Android platform set at the start.
		Assert.Contains("Helpshift: showFAQs", log.ToString());
	}

	[Fact]
	public void ALevelPosterIsLoadedOnceEvictedWhenLongUnusedAndLoadedAgainWhenPagedTo()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		Play.Run("goto Levels", "frames 180");
		Transform groups = Commands.Find("GameData/LevelMgr").transform;
		// RenrivanImage.Get returns the entry for a poster name; the first group's poster is the
		// very sprite the first page shows, 512 pixels wide.
		RenrivanImage first = RenrivanImage.Get(groups.GetChild(0).GetComponent<LevelDef>().posterFileName);
		Assert.Same(first.Sprite, Commands.Find("Levels/Pages/Page0").GetComponent<FELevelPage>().uiImage.sprite);
		Assert.Equal(512, first.Sprite.texture.width);

		// The fourth group's poster, paged to and away from, is unused; ten seconds on, the next
		// request (the group's days) collects it, and a poster nobody registered fails.
		Play.Run("send Levels/Pages IncDecPage 1", "frames 60", "send Levels/Pages IncDecPage 1", "frames 60");
		RenrivanImage far = RenrivanImage.Get(groups.GetChild(3).GetComponent<LevelDef>().posterFileName);
		far.DecRef();
		Play.Run("send Levels/Pages IncDecPage -1", "frames 60", "send Levels/Pages IncDecPage -1", "frames 600");
		// After the DecRef matching the Get above, paging back and 600 frames leave the poster
		// LoadedAndUnused.
		Assert.Equal(RenrivanImage.States.LoadedAndUnused, far.State);
		Play.Run("send Levels OnPlay", "frames 90");
		// The request made by OnPlay evicts it: Unloaded, with no texture.
		Assert.Equal(RenrivanImage.States.Unloaded, far.State);
		Assert.Null(far.Texture);
		RenrivanImage missing = RenrivanImage.Get("PosterNone");
		Play.Run("frames 60");
		// A poster name with no registration ends Failed after 60 frames.
		Assert.Equal(RenrivanImage.States.Failed, missing.State);

		// Paged to again, it loads again and its page shows it.
		Play.Run("back", "frames 90", "send Levels/Pages IncDecPage 1", "frames 60", "send Levels/Pages IncDecPage 1", "frames 60");
		Assert.Equal(RenrivanImage.States.Loaded, far.State);
		// Some page among the children must show the reloaded, non-null sprite.
		Assert.Contains(Commands.Find("Levels/Pages").GetComponentsInChildren<FELevelPage>(), page => page.uiImage.sprite == far.Sprite && far.Sprite != null);
	}

	[Fact]
	public void EveryKeyTheShownScreensAskForHasEnglishText()
	{
		if (Isolated.Run(this)) return;
		StringWriter log = Play.CaptureLog();
		Play.ToMain();
		Play.Run("goto Credits", "frames 60", "back", "frames 60", "send Debug ToggleVisibility", "frames 2");
		Play.PressBack();
		// The back press opens QuestionCharacter, adding its keys to those looked up.
		Assert.Equal("QuestionCharacter", Play.Screen);
		Assert.Equal("Music", Commands.Find("Credits/Music/title").GetComponent<UIText>().Text);
		// A missing key logs "Language: no text", so its absence covers every screen shown.
		Assert.DoesNotContain("Language: no text", log.ToString());
	}

	[Fact]
	public void TheTuningTreeChangesSavesAndLoadsBoundValuesAndUnlockAllOwnsEverything()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		Play.Run("send Debug ToggleVisibility", "frames 2");
		BindUGUIRow[] rows = Commands.Find("Debug").GetComponentsInChildren<BindUGUIRow>();
		// Rows are matched by their bind label; brakingForce starts at 20.
		BindUGUIRow braking = Array.Find(rows, row => row.Bind.label == "brakingForce");
		EKBike bike = EKGame.Pridevel.Bike;
		Assert.Equal("20", braking.guiValue.text);
		// Every slider finds the member it names.
		Assert.DoesNotContain(rows, row => row.Bind is BindFloat && row.Bind.bind.GetValue() == null);

		// Rows share their names, so the command picks the row by its index.
		Play.Run("send Debug/Panel/Scroll/content/[" + Array.IndexOf(rows, braking) + "] OnValueChange 35");
		// Changing the row writes straight into the bike's field.
		Assert.Equal(35f, bike.brakingForce);
		Play.Run("send Debug OnSave");
		// Setting 5 after the save, then loading, shows that Load restores 35 from the save.
		braking.OnValueChange(5f);
		Play.Run("send Debug OnLoad");
		Assert.Equal(35f, bike.brakingForce);

		Play.Run("send Debug OnUnlockAll");
		// Each item's name is the assert's message, so a failure names the item.
		Assert.All(CurrencyItem.allItems, item => Assert.True(item.Owned, item.name));
		Assert.True(EKHelmetMgr.UnlockedAllHelmetsDebug);

		// The debug menu's choices are the outfit and bike of the next run.
		Play.Run("send Debug OnOutfitSelected 2", "send Debug OnBikeSelected 3");
		// ToDay(0) starts a run, so the chosen outfit 2 and bike 3 can be read off the loaded
		// rider.
		LevelTests.ToDay(0);
		Assert.Equal("HUD", Play.Screen);
		Assert.Equal(2, EKGame.Pridevel.CurrentLoadedOutfitID);
		Assert.Equal(3, EKGame.Pridevel.Bike.bikeDef.Id);
	}

	[Fact]
	public void AskToRateSaysNoOfflineOrNeverAskedTheMenuAsksAtAskEveryAndRatingOpensTheStorePage()
	{
		if (Isolated.Run(this)) return;
		StringWriter log = Play.CaptureLog();
		Play.ToMain();
		// At first AskForRatings says no; once the network is reachable, NeverAskToRateAgain still
		// blocks it.
		Assert.False(RenrivanAskRate.AskForRatings());
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		TDPlayerPrefs.SetInt("NeverAskToRateAgain", 1);
		Assert.False(RenrivanAskRate.AskForRatings());

		// Each entry of the main menu counts; the AskEvery'th asks, and rating resets AskEvery.
		TDPlayerPrefs.DeleteKey("NeverAskToRateAgain");
		TDPlayerPrefs.SetInt("AskEvery", 2);
		// With AskEvery of 2, the first entry of the main menu shows Main and the second asks.
		Play.Run("goto Main", "frames 60");
		Assert.Equal("Main", Play.Screen);
		Play.Run("goto Main", "frames 60");
		Assert.Equal("QuestionCharacter", Play.Screen);
		Play.Run("send QuestionCharacter OnAnswer 2", "frames 60");
		// Answer 2 rates: AskEvery becomes 50, AskForRatings says no again, RatedVersion is saved
		// and the store page is opened.
		Assert.Equal(50, TDPlayerPrefs.GetInt("AskEvery"));
		Assert.False(RenrivanAskRate.AskForRatings());
		Assert.Equal("0", TDPlayerPrefs.GetString("RatedVersion"));
		Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=", log.ToString());
	}
}
