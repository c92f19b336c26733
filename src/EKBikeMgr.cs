using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every bike the game offers, which one is selected in the menus and which one rode the
/// last run. The bike list is content: the scene (the start) fills it.
/// </summary>
public class EKBikeMgr : UtilsMonoSceneSingleton<EKBikeMgr>
{
	public List<EKBikeDef> bikes = new List<EKBikeDef>();

	Dictionary<int, EKBikeDef> byID = new Dictionary<int, EKBikeDef>();

	public override void Init()
	{
		Index();
	}

	/// <summary>
	/// Bikes by numericID. Rebuilt when the list changed, because the list may be filled after
	/// Awake.
	/// </summary>
	public Dictionary<int, EKBikeDef> bikesByID
	{
		get
		{
			if (byID.Count != bikes.Count)
			{
				Index();
			}
			return byID;
		}
	}

	void Index()
	{
		// Sorted by numericID, the same order EKBike sorts in, so FESetup's pages and this list
		// agree.
		bikes.RemoveAll(b => b == null);
		bikes.Sort((a, b) => a.numericID.CompareTo(b.numericID));
		byID.Clear();
		foreach (EKBikeDef bike in bikes)
		{
			// Add throws on a duplicate id, so every bike needs a distinct id.
			byID.Add(bike.numericID, bike);
		}

		// Like the first level, the first bike is always given, so a fresh profile has a bike to
		// ride.
		if (bikes.Count > 0 && !bikes[0].Owned)
		{
			bikes[0].Give(false);
		}
	}

	/// <summary>
	/// The first bike, which every profile owns.
	/// </summary>
	static int DefaultBikeID
	{
		get
		{
			EKBikeMgr mgr = Instance;
			if (mgr != null && mgr.bikesByID.Count > 0)
			{
				return mgr.bikes[0].numericID;
			}
			return -1;
		}
	}

	/// <summary>
	/// The bike shown and chosen in the menus; it may be one the player does not own yet (the
	/// bike info screen selects the bike being looked at).
	/// </summary>
	public static int SelectedBikeID
	{
		get
		{
			return TDPlayerPrefs.GetInt("CurSelectedBike", DefaultBikeID);
		}
		set
		{
			TDPlayerPrefs.SetInt("CurSelectedBike", value, TDPlayerPrefsSyncType.MostRecent);
		}
	}

	/// <summary>
	/// The bike the last run was started with; always owned, so menus fall back to it.
	/// </summary>
	public static int UsedBikeID
	{
		get
		{
			return TDPlayerPrefs.GetInt("UsedBike", DefaultBikeID);
		}
		set
		{
			TDPlayerPrefs.SetInt("UsedBike", value, TDPlayerPrefsSyncType.MostRecent);
		}
	}

	public static EKBikeDef SelectedBike
	{
		get
		{
			return GetBikeByID(SelectedBikeID);
		}
	}

	public static void EnsureExists()
	{
		if (!UtilsMonoSceneSingleton<EKBikeMgr>.Exists())
		{
			throw new Exception("EKBikeMgr not loaded yet");
		}
	}

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public static EKBikeDef GetBikeByID(int id)
	{
		EKBikeDef bike;
		if (Instance.bikesByID.TryGetValue(id, out bike))
		{
			return bike;
		}
		return null;
	}

	/// <summary>
	/// Makes a copy of the bike's prefab under parent and tells it which bike it is.
	/// </summary>
	public static EKBike InstantiateBikeByID(int id, Transform parent)
	{
		EKBikeDef def = GetBikeByID(id);
		if (def == null || def.prefab == null)
		{
			throw new Exception("No bike prefab for bike " + id);
		}
		EKBike bike = Instantiate(def.prefab, parent, false);
		bike.bikeDef = def;
		return bike;
	}

	public int GetNumBikesOwned()
	{
		int owned = 0;
		for (int i = 0; i < bikes.Count; ++i)
		{
			if (bikes[i].Owned)
			{
				++owned;
			}
		}
		return owned;
	}

	/// <summary>
	/// The highest level unlock any owned bike reaches at its current upgrade level; 0 with none.
	/// </summary>
	public int GetHighestLevelUnlockedAmongOwnedBikes()
	{
		int highest = 0;
		for (int i = 0; i < bikes.Count; ++i)
		{
			if (bikes[i].Owned)
			{
				highest = Mathf.Max(highest, bikes[i].curStats.unlocksLevel);
			}
		}
		return highest;
	}

	/// <summary>
	/// Selects an owned bike good enough for the trophy on that level: the selected bike if it
	/// is, else the first in the list that is. With none, the selection stays.
	/// </summary>
	public void SetDefaultBikeForLevel(LevelDef level, LevelDef.Trophies trophy)
	{
		int required = level.RequiredLevelForTrophy(trophy);

		EKBikeDef selected = SelectedBike;
		if (selected != null && selected.Owned && selected.curStats.unlocksLevel >= required)
		{
			return;
		}

		for (int i = 0; i < bikes.Count; ++i)
		{
			if (bikes[i].Owned && bikes[i].curStats.unlocksLevel >= required)
			{
				SelectedBikeID = bikes[i].numericID;
				return;
			}
		}
	}
}
