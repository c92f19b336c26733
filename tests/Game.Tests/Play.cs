using System;
using System.IO;
using UnityEngine;

/// <summary>
/// What the tests do with the game, in the start's own commands.
/// </summary>
public static class Play
{
	public static void Run(params string[] lines)
	{
		foreach (string line in lines)
			Commands.Run(line);
	}

	/// <summary>
	/// Boots and watches the intro to its end, the first launch's way to the main menu.
	/// </summary>
	public static void ToMain()
	{
		GameStart.Boot();
		Run("frames 60", "send Intro OnAnimEnd", "frames 120");
	}

	/// <summary>
	/// The device's back key: pressed, then released.
	/// </summary>
	public static void PressBack()
	{
		Run("button Cancel down", "frames 2", "button Cancel up", "frames 60");
	}

	public static string Screen
	{
		get { return UtilsHistory.CurrentHistory().name; }
	}

	public static StringWriter CaptureLog()
	{
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		return log;
	}
}
