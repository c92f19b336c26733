/*
 * Level definition sold as a currency item. It holds design data (trophy times and coins, date,
 * location, obstacles, unlock level) and orders levels by their transform sibling indexes, with
 * parent and child levels nested as transforms. Progress for each level is saved in TDPlayerPrefs
 * under keys built from numericID. Init gives the level its index and its default unlock chain,
 * and the first time IsCompleted is set, the levels in that chain are handed out.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UtilsExtensions;

[System.Serializable]
public class JumpObstacles
{
	/// <summary>
	/// Counts of each type are added to lifetime stats and reported through onObstaclesCleared by
	/// UpdateObstacleChallangesAndStats.
	/// </summary>
	public enum JumpObstacleType
	{
		snakesBoxes,
		lions,
		cars,
		buses,
		trucks,
		canyon,
		sharks,
		fountain
	}

	public int numObstacles;
	public JumpObstacleType obstacleType;
}

[Serializable]
public class LevelDef : CurrencyItem, IComparable
{
	/// <summary>
	/// Bike levels needed above unlockLevel for silver and gold; see RequiredLevelForTrophy.
	/// </summary>
	const int extraLevelNeededForSilver = 1;
	const int extraLevelNeededForGold = 3;

	/// <summary>
	/// Used for challenges
	/// Called once when the game resolves itself (so win/lose) and before any actual UI
	/// </summary>
	public static System.Action<JumpObstacles.JumpObstacleType, int> onObstaclesCleared;

	public string dayNameID = "DayF";
	public float[] trophyTimes;
	public int[] trophyCoins;
	public string metricsID;
	public int metricLinearProgression;
	public string posterFileName;
	public Sprite poster;
	
	public bool merged;
	public string fileName;
	public float feet;
	public int day;
	public int month;
	public int year;

	[Tooltip( "If set the date will be the date of the linked level offset by day. The location will also be copied" )]
	public LevelDef relativeTo;
	
	public string locationID;
	public string backgroundFileName;
	[SerializeField]
	bool completingUnlocksNext = true;
	public LevelDef[] completingUnlocks;
	public int unlockLevel;
	public JumpObstacles[] jumpObstacles;
	
	/// <summary>
	/// Stays -1 until Init is called.
	/// </summary>
	int index = -1;
	/// <summary>
	/// Filled on the first read of Date and returned from then on.
	/// </summary>
	string date = String.Empty;
	
	#region CompareTo (For sorting level defs in a list)
	
	int IComparable.CompareTo( object obj )
	{
		LevelDef levelDef = obj as LevelDef;
		
		if( levelDef != null )
		{
			return GetSortValue().CompareTo( levelDef.GetSortValue() );
		}
		
		// Anything that is not a LevelDef sorts after this one.
		return 1;
	}

	public string LeaderboardID
	{
		get { return fileName; }
	}
	#endregion // CompareTo
	
	#region Level Def Data

	public float GetTrophyTime( Trophies trophy )
	{
		if( trophy == Trophies.None )
			return 0;
		float t = 0;
		// A missing or zero entry falls back to LevelMgr's defaults. For example, Silver (1) with
		// a one-entry array uses defaultTrophyTimes[1].
		if( trophyTimes != null && trophyTimes.Length > (int)trophy )
			t = trophyTimes[ (int)trophy];
		if( t == 0 )
			t = LevelMgr.Instance.defaultTrophyTimes[ (int)trophy];
		return t;
	}

	public int GetTrophyCoins( Trophies trophy )
	{
		if( trophy == Trophies.None )
			return 0;
		int coins = 0;
		// Same fallback as GetTrophyTime: short arrays and zero entries use LevelMgr's
		// defaultTrophyCoins.
		if( trophyCoins != null && trophyCoins.Length > (int)trophy )
			coins = trophyCoins[ (int)trophy];
		if( coins == 0 )
		{
			coins = LevelMgr.Instance.defaultTrophyCoins[ (int)trophy];
		}
		return coins;
	}

	public int Index
	{
		get { return index; }
	}

	public string Location
	{
		// A linked level passes the lookup down its chain, so Location and Year come from the
		// first level in that chain with no relativeTo.
		get { return ( relativeTo ) ? relativeTo.Location : Language.Get( locationID ); }
	}

	public string Year
	{
		get { return ( relativeTo ) ? relativeTo.Year : year.ToString(); }
	}

	/// <summary>
	/// Linked levels are offset by their day: linked to 10 March with day 2 gives 12 March. Without
	/// a link, year, month and day must form a valid date, or DateTime throws.
	/// </summary>
	DateTime DateTime { get { return ( relativeTo ) ? relativeTo.DateTime.AddDays( day ) : new DateTime( year, month, day ); } }

	public string Date
	{
		get
		{
			if( date.Length.Equals( 0 ) )
			{
				DateTime d = DateTime;
				// Day and month names are looked up by number, for example "DateDay5" and
				// "DateMonth3", and placed into the localised "Date" format.
				date = string.Format( Language.Get( "Date" ), Language.Get( "DateDay" + d.Day ), Language.Get( "DateMonth" + d.Month ) );
			}
			return date;
		}
	}

	public string Distance
	{
		get { return string.Format( Language.Get( "Feet" ), feet ); }
	}

	public string Obstacle
	{
		get { return Language.Get( fileName + "Obstacle" ); }
	}

	public bool HasChildLevels
	{
		get { return transform.childCount > 0; }
	}

	public LevelDef Parent
	{
		get
		{
			// Needs a parent transform. When the parent has no LevelDef, the level counts as its
			// own parent.
			LevelDef parent = transform.parent.GetComponent<LevelDef>();
			if( parent != null )
				return parent;
			
			return this;
		}
	}
	
	#endregion // Level Def Data

	public override bool Locked
	{
		get
		{
			// An unowned level is always locked. An owned one is open only when a bike is selected
			// and that bike can play it.
			if( Owned )
			{
				var selBike = EKBikeMgr.SelectedBike;
				if( selBike != null )
					return !selBike.IsLevelPlayable( this );
			}
			return true;
		}
	}

	public void Init( LevelDef previous, LevelDef next, int index )
	{
		this.index = index;

		// Replaces the inspector list with just the next level, or with null when there is no next
		// level.
		if( completingUnlocksNext )
		{
			if( next )
			{
				completingUnlocks = new LevelDef[]{
					next
				};
			}
			else
				completingUnlocks = null;
		}
	}

	public override string LockReason
	{
		get
		{
			// The reason tracks Locked: not owned asks to finish the previous level; owned asks
			// for an upgrade when the bike can unlock it, and otherwise for a new bike.
			if( Owned )
			{
				EKBikeDef curBike = EKBikeMgr.SelectedBike;
				if( curBike != null && curBike.CanBikeUnlockLevel( this ) )
					return Language.Get( "UnlockLevelUpgrade" );
				else
					return Language.Get( "UnlockLevelNewBike" );
			}
			return Language.Get( "UnlockCompletePrevious" );
		}
	}

	#region Level state
	enum KeyType
	{
		newState,
		completed,
		bestTime,
		bestTrophy,
		startCount,
		successCount,
		quitCount,
		crashCount,
	}

	public enum NewStates
	{
		None,
		Given,
		Rewarded,
		Played,
	}
	public enum Trophies
	{
		/// <summary>
		/// None is -1, so the values compare in order None &lt; Bronze &lt; Silver &lt; Gold. The
		/// BestTrophy setter, WorstTrophyInChildren and GetBikeLevelForNextTrophy rely on this.
		/// </summary>
		None = -1,
		Bronze,
		Silver,
		Gold,
	}

	public Trophies BestTrophy
	{
		get { return (Trophies)TDPlayerPrefs.GetInt( GetCompletedKey( KeyType.bestTrophy ), (int)Trophies.None ); }
		// Only raises the stored trophy and never lowers it.
		set { if( value > BestTrophy ) TDPlayerPrefs.SetInt( GetCompletedKey( KeyType.bestTrophy ), (int)value, TDPlayerPrefsSyncType.Largest ); }
	}

	/// <summary>
	/// Lowest of this level's trophy and those of its direct child LevelDefs. For example, own Gold
	/// with children at Silver and None gives None.
	/// </summary>
	public Trophies WorstTrophyInChildren()
	{
		Trophies worstContainedTrophy = BestTrophy;

		for( int idx = 0; idx < transform.childCount; ++idx )
		{
			var trophyDef = transform.GetChild(idx).GetComponent<LevelDef>();

			if( trophyDef == null )
				continue;

			LevelDef.Trophies bestTrophy = trophyDef.BestTrophy;

			if( bestTrophy < worstContainedTrophy )
				worstContainedTrophy = bestTrophy;
		}

		return worstContainedTrophy;
	}

	public NewStates NewState
	{
		get { return (NewStates)TDPlayerPrefs.GetInt( GetCompletedKey( KeyType.newState ), (int)NewStates.None ); }
		set { TDPlayerPrefs.SetInt( GetCompletedKey( KeyType.newState ), (int)value, TDPlayerPrefsSyncType.Largest ); }
	}

	public bool IsCompleted
	{
		get { return TDPlayerPrefs.GetInt( GetCompletedKey( KeyType.completed ), 0 ) == 1; }
		set
		{
			// Completion only goes one way, and setting false is ignored. The first completion
			// gives each unowned level in completingUnlocks and marks it Given.
			if( value && !IsCompleted )
			{
				TDPlayerPrefs.SetInt( GetCompletedKey( KeyType.completed ), ( value ) ? 1 : 0, TDPlayerPrefsSyncType.Largest );

				if( completingUnlocks != null )
				{
					for( int i = 0; i < completingUnlocks.Length; ++i )
					{
						if( !completingUnlocks[i].Owned )
						{
							completingUnlocks[i].Give( false );
							completingUnlocks[i].NewState = NewStates.Given;
						}
					}
				}
			}
		}
	}

	public float BestTime
	{
		get { return TDPlayerPrefs.GetFloat( GetCompletedKey( KeyType.bestTime ), 0f ); }
		set
		{
			// Zero means no time yet: the first time is stored, and after that only faster times
			// are.
			if( BestTime == 0 || value < BestTime )
				TDPlayerPrefs.SetFloat( GetCompletedKey( KeyType.bestTime ), (float)value, TDPlayerPrefsSyncType.Smallest );
		}
	}

	public int StartCount
	{
		get { return TDPlayerPrefs.GetInt( GetCompletedKey( KeyType.startCount ), 0 ); }
		set { TDPlayerPrefs.SetInt( GetCompletedKey( KeyType.startCount ), value, TDPlayerPrefsSyncType.Largest ); }
	}

	public int SuccessCount
	{
		get { return TDPlayerPrefs.GetInt( GetCompletedKey( KeyType.successCount ), 0 ); }
		set { TDPlayerPrefs.SetInt( GetCompletedKey( KeyType.successCount ), value, TDPlayerPrefsSyncType.Largest ); }
	}

	public int CrashCount
	{
		get { return TDPlayerPrefs.GetInt( GetCompletedKey( KeyType.crashCount ), 0 ); }
		set { TDPlayerPrefs.SetInt( GetCompletedKey( KeyType.crashCount ), value, TDPlayerPrefsSyncType.Largest ); }
	}

	public int QuitCount
	{
		get { return TDPlayerPrefs.GetInt( GetCompletedKey( KeyType.quitCount ), 0 ); }
		set { TDPlayerPrefs.SetInt( GetCompletedKey( KeyType.quitCount ), value, TDPlayerPrefsSyncType.Largest ); }
	}

	#endregion

	/// <summary>
	/// Each key is a fixed prefix plus numericID, for example "CompletedLevel950". Renaming a
	/// prefix would stop old saved progress from being read.
	/// </summary>
	string GetCompletedKey( KeyType keyType )
	{
		switch( keyType )
		{
			case KeyType.newState:
				return "AwardedLevel" + numericID;
			case KeyType.completed:
				return "CompletedLevel" + numericID;
			case KeyType.bestTime:
				return "BestTime" + numericID;
			case KeyType.bestTrophy:
				return "BestTrophie" + numericID;
			case KeyType.startCount:
				return "StartCount" + numericID;
			case KeyType.successCount:
				return "SuccessCount" + numericID;
			case KeyType.quitCount:
				return "QuitCount" + numericID;
			case KeyType.crashCount:
				return "CrashCount" + numericID;
		}
		return null;
	}

	/// <summary>
	/// Children follow their parent and come before the next parent. A child at sibling 2 under a
	/// parent at sibling 1 gives 2*100+3 = 203, and a top-level level at sibling 1 gives 200. This
	/// holds while a parent has fewer than 100 children. Needs a parent transform.
	/// </summary>
	float GetSortValue()
	{
		LevelDef parent = transform.parent.GetComponent<LevelDef>();
		
		// Is a child
		float value = ( transform.GetSiblingIndex() + 1 );
		if( parent != null )
		{
			// Prepend our parent sibling index
			value = ( transform.parent.GetSiblingIndex() + 1 ) * 100 + value;
		}
		else
		{
			// Treat as a parent
			value = value * 100;
		}
		
		return value;
	}
	
	public string GetFullLevelAndDayName()
	{
		return string.Format( "{0} {1}", Location, Language.Get( dayNameID ) );
	}

	public void UpdateObstacleChallangesAndStats()
	{
		// Stats are all updated before any event is raised, so listeners see the new totals.
		for( int i = 0; i < jumpObstacles.Length; i++ )
		{
			IncreaseObstaclesJumped( jumpObstacles[i].obstacleType, jumpObstacles[i].numObstacles );
		}

		if( null != onObstaclesCleared )
		{
			for( int i = 0; i < jumpObstacles.Length; i++ )
			{
				onObstaclesCleared( jumpObstacles[i].obstacleType, jumpObstacles[i].numObstacles );
			}
		}
	}

	/// <summary>
	/// if bike is unlocked from a level then you can chase higher trophies on that level. This calculates what the highest one would be.
	/// </summary>
	/// <returns>The highest attainable trophy.</returns>
	/// <param name="withBikeUnlockLevel">With bike unlock level.</param>
	public Trophies GetHighestAttainableTrophy(int withBikeUnlockLevel)
	{

		// With unlockLevel 5, bronze needs 5, silver 6 and gold 8. A bike level of 7 then gives
		// Silver.
		if(withBikeUnlockLevel >= RequiredLevelForTrophy(Trophies.Gold))
			return LevelDef.Trophies.Gold;
		else if(withBikeUnlockLevel >= RequiredLevelForTrophy(Trophies.Silver))
			return LevelDef.Trophies.Silver;
		else if(withBikeUnlockLevel >= RequiredLevelForTrophy(Trophies.Bronze))
			return LevelDef.Trophies.Bronze;
		else
			return LevelDef.Trophies.None;
	}

	/// <summary>
	/// Returns what level you need to either get a higher trophy, or what level you need to unlock this level if its your first time playing it
	/// </summary>
	/// <returns>The bike level for next trophy.</returns>
	public int GetBikeLevelForNextTrophy()
	{
		if(BestTrophy == Trophies.Gold)
			return -1;
		
		// From None (-1) the next trophy is Bronze, which needs unlockLevel itself: the level
		// needed to play this level the first time.
		LevelDef.Trophies nextTrophy = (LevelDef.Trophies)( (int)BestTrophy + 1 ) ;
		
		int nextBikeLevelRequirement = RequiredLevelForTrophy( nextTrophy);
		
		return nextBikeLevelRequirement;
	}

	// Stats

	static void IncreaseObstaclesJumped(JumpObstacles.JumpObstacleType obstacleType, int increase)
	{
		// Reads, adds and writes back under "StatJumped" plus the enum name, for example
		// "StatJumpedlions".
		TDPlayerPrefs.SetInt("StatJumped" + obstacleType.ToString(), GetObstaclesJumped(obstacleType) + increase, TDPlayerPrefsSyncType.Largest);
	}

	public static int GetObstaclesJumped(JumpObstacles.JumpObstacleType obstacleType)
	{
		return TDPlayerPrefs.GetInt("StatJumped" + obstacleType.ToString(), 0);
	}
	
	public int RequiredLevelForTrophy(Trophies trophyRequired)
	{
		int retVal = -1;
		switch(trophyRequired)
		{
		case LevelDef.Trophies.Gold:
			retVal = this.unlockLevel + extraLevelNeededForGold;
			break;
		case LevelDef.Trophies.Silver:
			retVal = this.unlockLevel + extraLevelNeededForSilver;
			break;
		default:
			retVal = this.unlockLevel;
			break;
		}

		// Requirements are capped at 9. unlockLevel 8 for Gold gives 11, which becomes 9.
		retVal = Mathf.Min(retVal, 9);

		return retVal;
	}
}
