// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): loading a scene runs the builder the host registered under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

		public static void RegisterScene(string name, Action build)
		{
			builders[name] = build;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Load(sceneName, mode);
		}

		// Done at the start of the next frame, when the builder runs.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return new AsyncOperation(() => Load(sceneName, mode));
		}

		// Single mode first destroys the scene roots that are not DontDestroyOnLoad.
		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject root in EngineLoop.rootObjects)
				{
					if (!root.dontDestroyOnLoad)
						EngineLoop.DestroyNow(root);
				}
			}
			Action build;
			if (!builders.TryGetValue(sceneName, out build))
			{
				Debug.LogWarning("Scene '" + sceneName + "' is not registered; nothing loaded");
				return;
			}
			try
			{
				build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void Clear()
		{
			builders.Clear();
		}
	}

	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}
}
