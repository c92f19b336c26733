using System;
using UnityEngine;

/// <summary>
/// One rider stat, raised one star at a time up to max; its value is saved.
/// </summary>
[Serializable]
public class EKProfileStat
{
	public EKProfileStats type;
	public int max;

	string Key
	{
		get { return "ProfileStat" + type; }
	}

	public int CurValue
	{
		get { return TDPlayerPrefs.GetInt(Key, 0); }
		set { TDPlayerPrefs.SetInt(Key, Mathf.Clamp(value, 0, max), TDPlayerPrefsSyncType.MostRecent); }
	}

	/// <summary>
	/// 0 to 1 of max, e.g. 3 of 10 gives 0.3; 0 when max is 0.
	/// </summary>
	public float CurValueAsRatio
	{
		get { return max > 0 ? (float)CurValue / max : 0f; }
	}

	/// <summary>
	/// Adds one star; false, and nothing changes, when the stat is full.
	/// </summary>
	public bool Increase()
	{
		int value = CurValue;
		if (value >= max)
		{
			return false;
		}
		CurValue = value + 1;
		return true;
	}
}
