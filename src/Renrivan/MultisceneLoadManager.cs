/*
 * Keeps the names of the scenes loaded on top of the first one, for code that loads a scene itself
 * (the level editor path loads "GameData") and reports it here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Renrivan
{
	public static class MultisceneLoadManager
	{
		static List<string> loadedScenes = new List<string>();

		public static void AddLoadedScene(string sceneName)
		{
			// A scene reported twice is kept once.
			if (!loadedScenes.Contains(sceneName))
			{
				loadedScenes.Add(sceneName);
				Debug.Log("MultisceneLoadManager loaded " + sceneName);
			}
		}
	}
}
