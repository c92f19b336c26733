using System;
using UnityEngine;

/// <summary>
/// One outfit the player can buy and wear. The rider comes from its prefabs, one per vehicle type
/// because the rider sits differently on a skycycle.
/// </summary>
[Serializable]
public class EKOutfitDef : CurrencyItem
{
	/// <summary>
	/// Indexed by EKBike.VehicleType; a missing entry falls back to the first.
	/// </summary>
	public EKMan[] manPrefabs = new EKMan[(int)EKBike.VehicleType.max];
	public EKCape capePrefab;
	public Sprite gallerySprite;

	/// <summary>
	/// e.g. ItemOutfit3Desc.
	/// </summary>
	public string Desc
	{
		get { return Language.Get(Key + "Desc"); }
	}
}
