/*
 * Checks the way from boot to the main menu, the back key there, the guide's buttons and the
 * switching of music. Each test drives the game through Play's command lines and then checks the
 * current history screen, the saved prefs, the active sound events, the quit flag or the guide's
 * widgets.
 */
using System.IO;
using System.Threading;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
	[Fact]
	public void BootsThroughSplashAndIntroToTheMainMenu()
	{
		if (Isolated.Run(this)) return;
		// The log is captured before booting so that the connect line is caught. The last check
		// wants exactly one connect across the boot and the trip to Setup and back.
		StringWriter log = Play.CaptureLog();
		GameStart.Boot();
		Play.Run("frames 60");
		Assert.Equal("Intro", Play.Screen);
		// The intro only ends when its animation-end message is sent. The frames after it let the
		// move to Main finish.
		Play.Run("send Intro OnAnimEnd", "frames 120");

		Assert.Equal("Main", Play.Screen);
		Assert.True(Fabric.EventManager.Instance.IsEventActive("MenuMusic", GameObject.Find("SoundManager")));
		Assert.Equal(1, TDPlayerPrefs.GetInt("NumTimesMainEntered"));
		// Coming back to Main from Setup leaves the count at 1, as the reload below shows.
		Play.Run("goto Setup", "frames 60", "back", "frames 60");
		Assert.Equal("Main", Play.Screen);
		// The autosave goes by the wall clock: a second after the last change.
		Thread.Sleep(1100);
		// One frame after the sleep lets the autosave run.
		Play.Run("frames 1");
		Assert.False(TDPlayerPrefs.ContainsUnsavedChanges);
		// The store is cleared and loaded again, so the count read next comes from that load.
		TDPlayerPrefs.Store.DeleteAll();
		TDPlayerPrefs.DoLoad();
		Assert.Equal(1, TDPlayerPrefs.GetInt("NumTimesMainEntered"));
		Assert.Single(Regex.Matches(log.ToString(), "GooglePlay: Connect"));
	}

	[Fact]
	public void SplashAndIntroAreLeftOutOfTheHistory()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		// Only Main is in the history, so the splash and the intro were never kept in it.
		Assert.Equal(1, UtilsHistory.Count);
	}

	[Fact]
	public void BackOnTheMainMenuAsksBeforeQuitting()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		Play.PressBack();
		Assert.Equal("QuestionCharacter", Play.Screen);
		Assert.True(Language.Has("QuitAreYouSure"));
		Assert.Equal(Language.Get("QuitAreYouSure"), UIQuestionCharacter.Instance.characters[(int)UIQuestionCharacter.Character.personalAssistant].messageText.Text);

		// Answer 1 stays on Main, and answer 2 asks the application to quit.
		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60");
		Assert.Equal("Main", Play.Screen);
		Assert.False(Application.quitRequested);

		Play.PressBack();
		Play.Run("send QuestionCharacter OnAnswer 2", "frames 60");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void TheGuideShowsAButtonForEachLabelUpToTheFirstEmptyOne()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		UIQuestionCharacter dialog = UIQuestionCharacter.Instance;
		// Labels and icons come in pairs, ended by null. "One" and "Two" fill buttons 0 and 1, so
		// button 2 stays hidden.
		UIQuestionCharacter.Ask("Two?", "One", UIQuestionCharacter.ButtonIcon.none, "Two", UIQuestionCharacter.ButtonIcon.none, null);
		Play.Run("frames 60");
		Assert.True(dialog.buttons[1].visibility.activeSelf);
		Assert.False(dialog.buttons[2].visibility.activeSelf);
		Assert.Equal("Two", dialog.buttons[1].largeText.Text);

		Play.Run("send QuestionCharacter OnAnswer 1", "frames 60");
		// The first label is empty, so no button is shown from there on. Even "Three" after the
		// empty labels stays hidden.
		UIQuestionCharacter.Ask("None?", "", UIQuestionCharacter.ButtonIcon.none, "", UIQuestionCharacter.ButtonIcon.none, "Three", UIQuestionCharacter.ButtonIcon.none, null);
		Play.Run("frames 60");
		Assert.False(dialog.buttons[0].visibility.activeSelf);
		Assert.False(dialog.buttons[2].visibility.activeSelf);
	}

	[Fact]
	public void NewMusicStopsThePieceBeforeUnlessItMayGoOn()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		GameObject sound = GameObject.Find("SoundManager");
		Fabric.EventManager events = Fabric.EventManager.Instance;
		// With true the piece already playing goes on, and MenuMusic stays active. Without the
		// flag, the next call stops Menu2Loop.
		SoundMgr.MusicPlayer("Menu2Loop", true);
		Assert.True(events.IsEventActive("MenuMusic", sound));
		SoundMgr.MusicPlayer("Menu3Loop");
		Assert.False(events.IsEventActive("Menu2Loop", sound));
		Assert.True(events.IsEventActive("Menu3Loop", sound));
		SoundMgr.MusicPlayer("StopMusic");
		Assert.False(events.IsEventActive("Menu3Loop", sound));
		Assert.Null(SoundMgr.currentMusicPiece);
	}
}
