/*
 * Asset listing all leaderboard definitions; OnEnable rebuilds a static dictionary keyed by global
 * ID, and during play the enabled asset becomes Instance, which Load can also set from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniSocialLeaderboardDefs : ScriptableObject
{
	public UniSocialLeaderboardDef[] definitions = new UniSocialLeaderboardDef[0];
	public static Dictionary<string, UniSocialLeaderboardDef> byID = new Dictionary<string, UniSocialLeaderboardDef>();

	private static UniSocialLeaderboardDefs instance = null;

	public static UniSocialLeaderboardDefs Instance
	{
		get
		{	   
			return instance;
		}
	}

	public static void Load(string path)
	{
		instance = Resources.Load(path, typeof(UniSocialLeaderboardDefs)) as UniSocialLeaderboardDefs;
	}

	public void OnEnable()
	{
		UpdateDictionaries();
		if (Application.isPlaying)
		{
			instance = this;
		}
	}

	public void UpdateDictionaries()
	{
		byID.Clear();

		foreach (UniSocialLeaderboardDef d in definitions)
		{
			// Add throws on a repeated global ID, so IDs must be unique across definitions.
			byID.Add(d.globalLeaderboardID, d);
		}
	}

	public static UniSocialLeaderboardDef GetPlatformID(string id)
	{
		UniSocialLeaderboardDef d = null;
		
		// An unknown ID leaves d null, so null is returned.
		byID.TryGetValue(id, out d);

		return d;
	}

}
