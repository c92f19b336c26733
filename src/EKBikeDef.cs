using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One bike the player can buy and upgrade. Its upgrades are the EKBikeUpgrade items on the same
/// object; the number owned is the bike's level, which picks its stats from levelStats.
/// </summary>
[Serializable]
public class EKBikeDef : CurrencyItem
{
	/// <summary>
	/// The ride of the bike at one upgrade level.
	/// </summary>
	[Serializable]
	public class Stats
	{
		public float acceleration;
		public float maxSpeed;
		public float torqueSwitch;
		public float bikeVelSwitch;
		// Same defaults as EKBike's own spin tuning; spinMaxSpeedDelta divides, so it is not 0.
		public float spinMaxSpeed = 2f;
		public float spinMaxSpeedDelta = 1f;
		public float extraGripForce;
		/// <summary>
		/// Levels with an unlockLevel up to this one can be played.
		/// </summary>
		public int unlocksLevel;
	}

	public EKBike prefab;
	public string engineAudio;
	public string iapID;

	public Sprite infoBarIcon;
	public Sprite tilteBarSprite;

	public float shopScale = 1f;
	public Vector2 shopOffset;

	public float wheelie;
	public float suspensionBreakForce;

	/// <summary>
	/// One entry per upgrade level: [0] as bought, the last fully upgraded.
	/// </summary>
	public Stats[] levelStats = new Stats[0];

	/// <summary>
	/// The level whose progress unlocks this bike for sale; 0 means never locked.
	/// </summary>
	public int lockedByLevelID;
	/// <summary>
	/// True: the level must be completed. False: it is enough to have reached it.
	/// </summary>
	public bool unlockByCompleting;

	[NonSerialized]
	float upgradeLevel = -1f;
	[NonSerialized]
	Stats stats;
	static readonly Stats noStats = new Stats();

	public int Id
	{
		get { return numericID; }
	}

	/// <summary>
	/// Upgrades owned: 0 means none applied. Worked out from the saved upgrades on first read.
	/// The setter is for the tuning tree.
	/// </summary>
	public float level
	{
		get
		{
			if (upgradeLevel < 0f)
			{
				UpdateLevelFromOwnedUpgrades();
			}
			return upgradeLevel;
		}
		set
		{
			upgradeLevel = value;
			UpdateCurStats();
		}
	}

	public float Level
	{
		get { return level; }
	}

	public Stats baseStats
	{
		get { return levelStats.Length > 0 ? levelStats[0] : noStats; }
	}

	public Stats topStats
	{
		get { return levelStats.Length > 0 ? levelStats[levelStats.Length - 1] : noStats; }
	}

	/// <summary>
	/// The stats at the current level. The same object as the levelStats entry, so tuning a level
	/// shows at once.
	/// </summary>
	public Stats curStats
	{
		get
		{
			if (stats == null)
			{
				UpdateCurStats();
			}
			return stats;
		}
	}

	public void UpdateCurStats()
	{
		if (levelStats.Length == 0)
		{
			stats = noStats;
			return;
		}
		int index = Mathf.Clamp(Mathf.RoundToInt(level), 0, levelStats.Length - 1);
		stats = levelStats[index];
	}

	/// <summary>
	/// Upgrades in the order they are bought (by numericID).
	/// </summary>
	List<EKBikeUpgrade> Upgrades()
	{
		List<EKBikeUpgrade> upgrades = new List<EKBikeUpgrade>(GetComponents<EKBikeUpgrade>());
		upgrades.Sort((a, b) => a.numericID.CompareTo(b.numericID));
		return upgrades;
	}

	/// <summary>
	/// The next upgrade to buy, or null when fully upgraded.
	/// </summary>
	public CurrencyItem UpgradeItem()
	{
		foreach (EKBikeUpgrade upgrade in Upgrades())
		{
			if (!upgrade.Owned)
			{
				return upgrade;
			}
		}
		return null;
	}

	public void UpdateLevelFromOwnedUpgrades()
	{
		int owned = 0;
		foreach (EKBikeUpgrade upgrade in Upgrades())
		{
			if (upgrade.Owned)
			{
				++owned;
			}
		}
		upgradeLevel = owned;
		UpdateCurStats();
	}

	/// <summary>
	/// The next bike in the manager's list, or null for the last.
	/// </summary>
	public EKBikeDef Next
	{
		get
		{
			List<EKBikeDef> bikes = UtilsMonoSceneSingleton<EKBikeMgr>.Instance.bikes;
			int index = bikes.IndexOf(this);
			if (index >= 0 && index + 1 < bikes.Count)
			{
				return bikes[index + 1];
			}
			return null;
		}
	}

	/// <summary>
	/// Playable with the bike as it is now.
	/// </summary>
	public bool IsLevelPlayable(LevelDef level)
	{
		return curStats.unlocksLevel >= level.unlockLevel;
	}

	/// <summary>
	/// Playable once the bike is fully upgraded.
	/// </summary>
	public bool CanBikeUnlockLevel(LevelDef level)
	{
		return topStats.unlocksLevel >= level.unlockLevel;
	}

	public LevelDef LockedLevel()
	{
		if (lockedByLevelID == 0)
		{
			return null;
		}
		return LevelMgr.GetLevelByID(lockedByLevelID);
	}

	/// <summary>
	/// An owned bike is never locked; otherwise its level gates it.
	/// </summary>
	public override bool Locked
	{
		get
		{
			if (Owned)
			{
				return false;
			}
			LevelDef gate = LockedLevel();
			if (gate == null)
			{
				return false;
			}
			return unlockByCompleting ? !gate.IsCompleted : !gate.Owned;
		}
	}

	/// <summary>
	/// In feet; only a longer jump is stored.
	/// </summary>
	public float LongestSuccessfulJump
	{
		get
		{
			return TDPlayerPrefs.GetFloat("StatLongestSuccessfulJumpBike" + numericID);
		}
		set
		{
			if (value > LongestSuccessfulJump)
			{
				TDPlayerPrefs.SetFloat("StatLongestSuccessfulJumpBike" + numericID, value, TDPlayerPrefsSyncType.Largest);
			}
		}
	}
}
