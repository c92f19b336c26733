// Stand-in for UnityEngine.Application (Unity engine): platform facts, the save folder, Quit/OpenURL logged, level loads through SceneManager.
// The platform and whether the device is online are settings of the start: the environment variables
// GAME_PLATFORM (a RuntimePlatform name, else LinuxPlayer) and GAME_ONLINE (set: online, else offline).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		// Set by Quit(); the host stops when it sees it.
		public static bool quitRequested;

		public static RuntimePlatform platform { get; set; } = Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform set) ? set : RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isMobilePlatform
		{
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}

		public static NetworkReachability internetReachability { get; set; } = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_ONLINE")) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

		// GAME_DATA_PATH if set, else ./save under the current folder; created on first use.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets"); }
		}

		public static void Quit()
		{
			quitRequested = true;
			Debug.Log("Application.Quit");
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
		}
	}
}
