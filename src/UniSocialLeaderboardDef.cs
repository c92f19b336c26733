/*
 * Serializable settings for one leaderboard: its shared ID, whether larger or smaller scores rank
 * first, whether scores are milliseconds, and per-platform settings found by platform ID.
 */
using UnityEngine;

[System.Serializable]
public class UniSocialLeaderboardDef
{
	public enum Best
	{ 
		SmallestIsBest,
		LargestIsBest,
	}

	public enum Units
	{ 
		Integer,
		Milliseconds
	}

	public string globalLeaderboardID;

	public Units units = Units.Integer;
	public Best best = Best.SmallestIsBest;

	public UniSocialLeaderboardDefPlatform[] platforms;

	public UniSocialLeaderboardDefPlatform GetPlatform(string platformID)
	{
		for (int i = 0; i < platforms.Length; ++i)
		{
			if (platforms[i].platformID == platformID)
			{
				return platforms[i];
			}
		}

		return null;
	}
}

[System.Serializable]
public class UniSocialLeaderboardDefPlatform
{
	/// <summary>
	/// Zero turns off millisecond conversion for that platform.
	/// </summary>
	public int millisecondMultiplier = 0;

	public string platformID;
	public string platformLeaderboardID;

}
