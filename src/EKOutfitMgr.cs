using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every outfit, which one the player wears, and builds the rider for an outfit. The outfit
/// list is content: the scene (the start) fills it.
/// </summary>
public class EKOutfitMgr : UtilsMonoSceneSingleton<EKOutfitMgr>
{
	public List<EKOutfitDef> outfits = new List<EKOutfitDef>();

	Dictionary<int, EKOutfitDef> outfitsByID = new Dictionary<int, EKOutfitDef>();

	public override void Init()
	{
		Index();
	}

	/// <summary>
	/// Rebuilt when the list changed, because the list may be filled after Awake.
	/// </summary>
	Dictionary<int, EKOutfitDef> ByID
	{
		get
		{
			if (outfitsByID.Count != outfits.Count)
			{
				Index();
			}
			return outfitsByID;
		}
	}

	void Index()
	{
		outfits.RemoveAll(o => o == null);
		outfits.Sort((a, b) => a.numericID.CompareTo(b.numericID));
		outfitsByID.Clear();
		foreach (EKOutfitDef outfit in outfits)
		{
			// Add throws on a duplicate id, so every outfit needs a distinct id.
			outfitsByID.Add(outfit.numericID, outfit);
		}

		// The first outfit is always given, so the rider always has something to wear.
		if (outfits.Count > 0 && !outfits[0].Owned)
		{
			outfits[0].Give(false);
		}
	}

	/// <summary>
	/// The outfit worn; saved. Only owned outfits are set (FEOutfits checks).
	/// </summary>
	public static int CurSelectedOutfitID
	{
		get
		{
			int defaultID = -1;
			EKOutfitMgr mgr = Instance;
			if (mgr != null && mgr.ByID.Count > 0)
			{
				defaultID = mgr.outfits[0].numericID;
			}
			return TDPlayerPrefs.GetInt("CurSelectedOutfit", defaultID);
		}
		set
		{
			TDPlayerPrefs.SetInt("CurSelectedOutfit", value, TDPlayerPrefsSyncType.MostRecent);
		}
	}

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public static EKOutfitDef GetOutfitByID(int id)
	{
		EKOutfitDef outfit;
		if (Instance.ByID.TryGetValue(id, out outfit))
		{
			return outfit;
		}
		return null;
	}

	public static EKOutfitDef GetOutfit(int id)
	{
		return GetOutfitByID(id);
	}

	/// <summary>
	/// Builds the rider for the outfit and vehicle under parent, and the outfit's cape when the
	/// bike needs one and the outfit has one.
	/// </summary>
	public static EKOutfit InstantiateOutfitByID(int id, bool requiresCape, EKBike.VehicleType vehicleType, Transform parent)
	{
		EKOutfitDef def = GetOutfitByID(id);
		if (def == null)
		{
			throw new Exception("No outfit " + id);
		}

		// The rider sits differently on each vehicle; without its own rider the first is used.
		EKMan manPrefab = null;
		int index = (int)vehicleType;
		if (index < def.manPrefabs.Length)
		{
			manPrefab = def.manPrefabs[index];
		}
		if (manPrefab == null && def.manPrefabs.Length > 0)
		{
			manPrefab = def.manPrefabs[0];
		}
		if (manPrefab == null)
		{
			throw new Exception("No rider prefab for outfit " + id);
		}

		EKOutfit outfit = new EKOutfit();
		outfit.outfitDef = def;
		outfit.man = Instantiate(manPrefab, parent, false);
		if (requiresCape && def.capePrefab != null)
		{
			outfit.cape = Instantiate(def.capePrefab, parent, false);
		}
		return outfit;
	}

	public int GetNumOutfitsOwned()
	{
		int owned = 0;
		for (int i = 0; i < outfits.Count; ++i)
		{
			if (outfits[i].Owned)
			{
				++owned;
			}
		}
		return owned;
	}

	/// <summary>
	/// Progress toward owning the whole outfit range, 1 when every outfit is owned; drives the
	/// special helmet.
	/// </summary>
	public static float AllDefaultOutfitsOwned()
	{
		EKOutfitMgr mgr = Instance;
		if (mgr.outfits.Count == 0)
		{
			return 0f;
		}
		return (float)mgr.GetNumOutfitsOwned() / mgr.outfits.Count;
	}
}
