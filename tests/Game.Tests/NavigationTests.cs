/*
 * Puts a Recorder on each screen to note the enter, leave and focus messages it gets. The tests
 * then drive UtilsHistory moves, back presses and questions, and compare what was noted. Heard
 * empties the shared list, so each check sees only the messages since the one before.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NavigationTests
{
	/// <summary>
	/// Notes the screen messages that reach the screen it sits on.
	/// </summary>
	public class Recorder : MonoBehaviour
	{
		/// <summary>
		/// One static list is shared by every Recorder. Entries read "name.Message", with OnEnter's
		/// data after a space. Only Heard clears it.
		/// </summary>
		public static List<string> heard = new List<string>();

		void OnEnter(object data) { heard.Add(name + ".OnEnter " + data); }
		void OnLeave() { heard.Add(name + ".OnLeave"); }
		void OnGainFocus() { heard.Add(name + ".OnGainFocus"); }
		void OnLoseFocus() { heard.Add(name + ".OnLoseFocus"); }
	}

	static List<string> Heard()
	{
		// The list is copied before clearing, so the list returned keeps its entries.
		List<string> heard = new List<string>(Recorder.heard);
		Recorder.heard.Clear();
		return heard;
	}

	[Fact]
	public void ScreensAreEnteredLeftAndPoppedUpOver()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		foreach (string screen in new[] { "Main", "Setup", "Levels", "SubLevels" })
			Commands.Find(screen).AddComponent<Recorder>();

		// The history is built three deep with one data item per screen, but only Levels is
		// entered. Focus gains are filtered out and the rest sorted, so neither their order nor
		// their count matters.
		UtilsHistory.ResetAndTransitionTo("Main/Setup/Levels", new object[] { null, "setup", "levels" }, true);
		Play.Run("frames 60");
		Assert.Equal("Levels", Play.Screen);
		Assert.Equal(3, UtilsHistory.Count);
		List<string> heard = Heard();
		Assert.Equal(new[] { "Levels.OnEnter levels", "Main.OnLeave", "Main.OnLoseFocus" }, heard.FindAll(m => !m.Contains("GainFocus")).OrderBy(m => m));

		UtilsHistory.GoTo("SubLevels", (object)"sub");
		// Two backs go from SubLevels to Levels, which is entered again with its stored data, and
		// then to Setup.
		Play.Run("frames 60", "back", "frames 60", "back", "frames 60");
		Assert.Equal("Setup", Play.Screen);
		heard = Heard();
		Assert.Contains("SubLevels.OnEnter sub", heard);
		Assert.Contains("SubLevels.OnLeave", heard);
		Assert.Contains("Levels.OnLeave", heard);
		Assert.Contains("Setup.OnEnter setup", heard);
		Assert.True(heard.IndexOf("Levels.OnEnter levels") > heard.IndexOf("SubLevels.OnEnter sub"));

		int answer = 0;
		// A question pops up over Setup. Setup stays active and only loses focus, with no OnLeave.
		UIQuestion.Ask("Ready?", UIQuestion.Ok, a => answer = a);
		Play.Run("frames 60");
		Assert.Equal("Question", Play.Screen);
		Assert.True(Commands.Find("Setup").activeSelf);
		Assert.Equal(new[] { "Setup.OnLoseFocus" }, Heard());

		Play.Run("send Question OnAnswer1", "frames 60");
		Assert.Equal("Setup", Play.Screen);
		Assert.Equal(1, answer);
		Assert.Equal(new[] { "Setup.OnGainFocus" }, Heard());

		// Finishing the edit of a request answers it with the text entered.
		string entered = null;
		UIQuestion.Question request = UIQuestion.Request("Name", "Who rides?", UIQuestion.Ok, UIQuestion.Cancel, "Rider", text => entered = text);
		Play.Run("frames 60");
		// Finishing the edit passes the text to the callback and closes the request.
		request.FinishedEdit("Ace");
		Play.Run("frames 60");
		Assert.Equal("Setup", Play.Screen);
		Assert.Equal("Ace", entered);
	}

	[Fact]
	public void MovesAskedDuringAMoveWaitTheirTurn()
	{
		if (Isolated.Run(this)) return;
		Play.ToMain();
		UtilsHistory.GoTo("Setup");
		// This move is asked while the move to Setup is still running, so it is queued. After the
		// frames both are done, three screens deep.
		UtilsHistory.GoTo("Levels");
		Assert.True(UtilsHistory.HistoryHasQueuedOperations());
		Play.Run("frames 90");
		Assert.Equal("Levels", Play.Screen);
		Assert.Equal(3, UtilsHistory.Count);
		Assert.False(Commands.Find("Setup").activeSelf);
	}
}
