using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test again inside a fresh load of the game's assemblies, so every test boots a new game
/// with its own statics and its own save folder, as a new launch of the player would.
/// </summary>
public static class Isolated
{
	/// <summary>
	/// True in the outer call, after the test ran isolated; false inside, where the body goes on.
	/// </summary>
	public static bool Run(object test, [CallerMemberName] string name = null)
	{
		if (AssemblyLoadContext.GetLoadContext(typeof(Isolated).Assembly) != AssemblyLoadContext.Default)
			return false;
		string folder = Path.GetDirectoryName(typeof(Isolated).Assembly.Location);
		string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		GameContext context = new GameContext(folder);
		TextWriter console = Console.Out;
		try
		{
			Type type = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location).GetType(test.GetType().FullName);
			type.GetMethod(name).Invoke(Activator.CreateInstance(type), null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		finally
		{
			Console.SetOut(console);
			context.Unload();
			if (Directory.Exists(data))
				Directory.Delete(data, true);
		}
		return true;
	}

	class GameContext : AssemblyLoadContext
	{
		readonly string folder;

		public GameContext(string folder) : base(true)
		{
			this.folder = folder;
		}

		// xunit stays shared so a failed assertion reaches the runner as its own kind.
		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(folder, name.Name + ".dll");
			return !name.Name.StartsWith("xunit") && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
		}
	}
}
