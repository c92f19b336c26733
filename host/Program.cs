using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The console start: boots the game, then plays the commands of the file given, or of standard
/// input, one a line. The game's log goes to standard output.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		UtilsHistory.OnFinishGoTo += (from, to) => Console.WriteLine("screen: " + (to != null ? to.name : "(none)"));
		GameStart.Boot();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				if (!Commands.Run(line))
					break;
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				// A mistyped command is told and skipped, so play goes on.
				Console.WriteLine("Bad command: " + e.Message);
			}
		}
		// The application goes to the background as it closes, which is when the game saves.
		EngineLoop.Broadcast("OnApplicationPause", true);
		return 0;
	}
}
