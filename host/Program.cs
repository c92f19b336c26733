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
			if (!Commands.Run(line))
				break;
		}
		// The application goes to the background as it closes, which is when the game saves.
		EngineLoop.Broadcast("OnApplicationPause", true);
		return 0;
	}
}
