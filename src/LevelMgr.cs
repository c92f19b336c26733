/*
 * Keeps the sorted list of level definitions under this object, the saved selected-level ID, and
 * the loading and leaving of level and background prefabs. Init builds the list and a static ID
 * lookup, which most static members then read. Play goes from PlayLevel to LoadLevel, then the
 * LoadLevelASync coroutine, then LevelLoaded once UtilsScene reports "AllLoaded"; LevelLoaded
 * finds the new LevelSetup, level and background objects and runs the stored callback. LeaveLevel
 * only hides the current level and background, so loading the same scene again shows them instead
 * of reloading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelMgr : UtilsMonoSceneSingleton<LevelMgr>
{
	/// <summary>
	/// Sorted level definitions. A level's position here is the index used by GetLevel and passed
	/// to LevelDef.Init, which is separate from its numericID.
	/// </summary>
	private List<LevelDef> levels;
	
	public List<LevelDef> Levels { get { return levels; } }
	

	private static int curSelectedLevelID = 0;
	private static Dictionary<int, LevelDef> levelsByID = new Dictionary<int, LevelDef>();
	private static LevelSetup currentLevelSetup;

	/// <summary>
	/// LevelLoaded sets these and they are kept between loads, so LoadLevelASync can reuse or
	/// discard the previous level and background.
	/// </summary>
	private static UtilsDestroyOnLevelChange lastLevel = null;
	private static LevelBackground lastBG = null;

	public float[] defaultTrophyTimes = {160,140,100};
	public int[] defaultTrophyCoins = {20000,30000,40000};

	/// <summary>
	/// Callback for the load in progress. Each LoadLevel call replaces it, and LevelLoaded calls
	/// it.
	/// </summary>
	private static Action onLoadCompleted;

	public static LevelSetup CurrentLevelSetup { get { return currentLevelSetup;  } }
	
	public static LevelBackground levelBackground { get { return lastBG; } }

	public void UnlockAll()
	{
		foreach (LevelDef level in levels)
		{
			level.Give(false);
		}
	}

	public override void Init()
	{
		levels = new List<LevelDef>(GetComponentsInChildren<LevelDef>());
		levels.Sort();

		curSelectedLevelID = TDPlayerPrefs.GetInt("CurSelectedLevel", 0);
	
		// Walks backwards, giving each level its sorted neighbours and its index. Dictionary.Add
		// throws if two levels share a numericID.
		for(int i=levels.Count-1;i>=0;i--)
		{
			LevelDef x = levels[i];
			x.Init(i>0?levels[i-1]:null, i<levels.Count-1?levels[i+1]:null, i);
			levelsByID.Add(levels[i].numericID, levels[i]);
		}
		
		// On every Init the first level in sorted order is given and marked Rewarded, so Init
		// needs at least one LevelDef child.
		levels[0].Give(false);
		levels[0].NewState = LevelDef.NewStates.Rewarded;
	}

	public static LevelDef GetLevelByID(int id)
	{
		if (levelsByID.ContainsKey(id))
		{
			return levelsByID[id];
		}
		return null;
	}
	
	public static int CurSelectedLevelID
	{
		get 
		{
			return curSelectedLevelID;
		}
		set
		{
			if (curSelectedLevelID != value)
			{	
				curSelectedLevelID = value;
				TDPlayerPrefs.SetInt("CurSelectedLevel", curSelectedLevelID, TDPlayerPrefsSyncType.MostRecent, 0);
			}
		}
	}

	/// <summary>
	/// Counts every level whose best trophy is anything other than None.
	/// </summary>
	public static int NumBronzeTrophies()
	{
		int ret = 0;
		
		List<LevelDef> levels = UtilsMonoSceneSingleton<LevelMgr>.Instance.Levels;
		
		for (int i = levels.Count - 1; i >= 0; i--)
		{
			if(levels[i].BestTrophy!=LevelDef.Trophies.None)
			{
				ret++;
			}
		}
			
		return ret;
	}

	public static LevelDef CurrentLevel
	{
		get 
		{
			return GetLevelByID(curSelectedLevelID);
		}
	}
	
	static bool beatPB = false;
	static bool pbWasZero = false;
	public static bool ShowPB()
	{
		return beatPB && !pbWasZero;
	}

	/// <summary>
	/// A BestTime of zero means no time yet, so any run is stored. Example: with a best of 0, a run
	/// of 95 is stored and true is returned, but ShowPB stays false because pbWasZero is set. With
	/// a best of 100, a run of 95 makes ShowPB true. PBsBeat rises in both cases.
	/// </summary>
	public static bool UpdateBestTime(float newTime)
	{
		LevelDef lvl = CurrentLevel;

		beatPB = false;
		pbWasZero = lvl.BestTime==0;

		if (lvl.BestTime == 0 || newTime < lvl.BestTime)
		{
			lvl.BestTime = newTime;
			beatPB = true;
			PBsBeat = PBsBeat+1;

			return true;
		}

		return false;
	}
	
	public static int Count
	{
		get
		{
			return UtilsMonoSceneSingleton<LevelMgr>.Instance.levels.Count;
		}
	}
	
	public static LevelDef GetLevel(int index)
	{
		return UtilsMonoSceneSingleton<LevelMgr>.Instance.levels[index];
	}
	
	/// <summary>
	/// Returns the numericID of the first level in sorted order whose NewState is Given. It returns
	/// -1 when there is no such level or no level is selected.
	/// </summary>
	public static int GetNextLevelUnlocked()
	{
		if (CurrentLevel==null) return -1;

		for(int i=0;i<UtilsMonoSceneSingleton<LevelMgr>.Instance.levels.Count;i++)
		{
			if (UtilsMonoSceneSingleton<LevelMgr>.Instance.levels[i].NewState==LevelDef.NewStates.Given)
			{
				return UtilsMonoSceneSingleton<LevelMgr>.Instance.levels[i].numericID;
			}
		}
		
		return -1;
	}

	public int GetNumLevelsCompleted()
	{
		int complete = 0;
		for(int i=0;i<levels.Count;i++)
		{
			if (levels[i].IsCompleted) complete++;
		}
		
		return complete;
	}
	
	/// <summary>
	/// Returns the metricsID of the last completed level in sorted order, or the literal text
	/// "null" when no level is completed.
	/// </summary>
	public string GetBestLevelCompletedMetricString()
	{
		LevelDef lvl = null;
		for(int i=0;i<levels.Count;i++)
		{
			if (levels[i].IsCompleted) lvl = levels[i];
		}
		
		if (lvl==null) return "null";
		return lvl.metricsID;
	}
	
	//-------------------------------------------------------------------------
	public static void PlayLevel()
	{
		LoadLevel(SetupAndPlayLevel);
	}
	
	public static void PlayLevel(string levelScene, string backgroundScene)
	{
		LoadLevel(levelScene, backgroundScene, SetupAndPlayLevel);
	}
	
	//-------------------------------------------------------------------------
	public static void LoadLevel(Action onLoadCompleted)
	{
		LevelDef level = CurrentLevel;
		LoadLevel(level.fileName, level.backgroundFileName, onLoadCompleted);
	}
	
	/// <summary>
	/// The callback is stored before the coroutine starts on the singleton, because LevelLoaded
	/// reads it only after loading ends.
	/// </summary>
	public static void LoadLevel(string levelScene, string backgroundScene, Action onLoadCompleted)
	{
		LevelMgr.onLoadCompleted = onLoadCompleted;
		UtilsMonoSceneSingleton<LevelMgr>.Instance.StartCoroutine(UtilsMonoSceneSingleton<LevelMgr>.Instance.LoadLevelASync(levelScene, backgroundScene));
	}
	
	public System.Collections.IEnumerator LoadLevelASync(string levelScene, string backgroundScene)
	{
		bool somethingLoaded = false;
		
		// If the level's scene is already loaded, it is shown again. Otherwise the previous level
		// is unloaded, and the prefab under Levels/ is loaded asynchronously and instantiated.
		if (IsLevelLoaded(levelScene))
		{
			lastLevel.Show();
		}
		else
		{
			if (lastLevel)
			{
				lastLevel.Unload();
				lastLevel = null;
			}
			
			ResourceRequest req = Resources.LoadAsync("Levels/"+levelScene);
			yield return req;
			
			Instantiate(req.asset);
			somethingLoaded = true;
		}
		
		// Backgrounds follow the same reuse rule, except that the old one is destroyed. A null or
		// empty name leaves no background.
		if (backgroundScene!=null && backgroundScene.Length>0 && IsLevelLoaded(backgroundScene))
		{
			lastBG.gameObject.SetActive(true);
		}
		else
		{
			if (lastBG)
			{
				Destroy(lastBG.gameObject);
				lastBG = null;
			}
			
			if (backgroundScene!=null && backgroundScene.Length>0)
			{
				ResourceRequest req = Resources.LoadAsync("Backgrounds/"+backgroundScene);
				yield return req;
				Instantiate(req.asset);
				somethingLoaded = true;
			}
		}
		
		if (somethingLoaded)
		{
			UtilsTextureMipMapBias.SetMipMapBias( -0.5f );
		}
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		UtilsScene.CallWhenLoaded(new string[1]{"AllLoaded"}, LevelLoaded, null);
		
		yield break;
	}
		
	public static bool IsLevelLoaded(string levelScene)
	{
		if (UtilsScene.IsSceneLoaded(levelScene))
		{
			return true;
		}
		return false;
	}
		
	/// <summary>
	/// Starts play on a level scene that was opened directly. It waits for the manager to exist,
	/// then selects the level whose fileName equals the LevelSetup object's name and loads its
	/// background synchronously. If no level matches, the ID stays -1 and an error is logged.
	/// </summary>
	public static System.Collections.IEnumerator PlayLevelDirectlyFromEditor()
	{
		onLoadCompleted = SetupAndPlayLevel;
		
		while(!UtilsMonoSceneSingleton<LevelMgr>.Exists())
		{
			yield return new WaitForEndOfFrame();
		}
		
		currentLevelSetup = GameObject.FindObjectOfType<LevelSetup>();
		curSelectedLevelID = -1;
		
		foreach (LevelDef l in levelsByID.Values)
		{
			if (l.fileName==currentLevelSetup.name)
			{
				curSelectedLevelID = l.numericID;
				break;
			}
		}
		
		if (curSelectedLevelID==-1)
		{
			Debug.LogError("Check root gameobject containing LevelSetup is named the same as it's fileName in the LevelDef / LevelName in Level Setup");
		}
		else if (CurrentLevel.backgroundFileName!=null && CurrentLevel.backgroundFileName.Length>0)
		{
			Instantiate(Resources.Load("Backgrounds/"+CurrentLevel.backgroundFileName));
		}
		
		UtilsScene.CallWhenLoaded( new string[]{ "AllLoaded" }, LevelLoaded, null);
	}
	
	/// <summary>
	/// Refreshes the static setup, level and background references from the scene, because
	/// LeaveLevel and the next LoadLevelASync depend on them. The camera is set up before the
	/// callback runs.
	/// </summary>
	static void LevelLoaded(object userData)
	{	
		currentLevelSetup = GameObject.FindObjectOfType<LevelSetup>();
		lastLevel = GameObject.FindObjectOfType(typeof(UtilsDestroyOnLevelChange)) as UtilsDestroyOnLevelChange;
		lastBG = GameObject.FindObjectOfType(typeof(LevelBackground)) as LevelBackground;

		currentLevelSetup.SetupCamera();

		if (onLoadCompleted!=null) onLoadCompleted();
	}
	
	/// <summary>
	/// The used bike is fixed before SetupBikeAndPridevel runs. The camera follow target is read
	/// from EKGame.Pridevel after that call, and game state is initialised before the switch to the
	/// HUD.
	/// </summary>
	static void SetupAndPlayLevel()
	{
		EKBikeMgr.UsedBikeID = EKBikeMgr.SelectedBikeID;
 		EKGame.SwitchLevelCamera(true);
		EKGame.SetupBikeAndPridevel();
		EKGame.Pridevel.gameObject.SetActive(true);
		EKGame.LevelFollowMan.SetupCameraFollow(EKGame.Pridevel.Man.GetCameraFollow());
		EKGameState.InitLevel();

		UtilsHistory.GoTo("HUD", UtilsHistory.DefaultDelayInEnteringScene, UtilsHistory.DefaultDelayInHidingFromScene, null);
	}
	
	/// <summary>
	/// Hides rather than destroys, so the same level can be shown again without reloading.
	/// </summary>
	public static void LeaveLevel()
	{
		if (lastLevel)
		{
			lastLevel.Hide();
		}
		
		if (lastBG)
		{
			lastBG.gameObject.SetActive(false);
		}
	}

	public static int PBsBeat
	{
		get
		{
			return TDPlayerPrefs.GetInt("StatPBsBeat", 0);
		}
		set
		{
			TDPlayerPrefs.SetInt("StatPBsBeat", value, TDPlayerPrefsSyncType.Largest, 0);
		}
	}
	
	/// <summary>
	/// Marks every level except the first as completed. Init has already given the first level.
	/// </summary>
	public static void GiveAllLevels()
	{
		for(int i=0;i<UtilsMonoSceneSingleton<LevelMgr>.Instance.Levels.Count;i++)
		{
			if (i==0) continue;
			UtilsMonoSceneSingleton<LevelMgr>.Instance.Levels[i].IsCompleted = true;
		}
	}
	
	/// <summary>
	/// Sets every level except the first back to Given. The first level's state is left untouched.
	/// </summary>
	public void ResetLevelStatesForDebug()
	{
		for(int i=0;i<levels.Count;i++)
		{
			if (i==0) continue;
			levels[i].NewState = LevelDef.NewStates.Given;
		}
	}
	
	public int GetLevelIndex(int levelId)
	{
		for (int i = 0; i < levels.Count; i++)
		{
			if (levels[i].numericID == levelId)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Scans from the end, so it returns the owned level that comes last in sorted order, or null
	/// if none is owned.
	/// </summary>
	public LevelDef GetHighetstOwnedLevel()
	{
		for(int i=levels.Count-1; i>=0; i--)
		{
			if (levels[i].Owned)
			{
				return levels[i];
			}
		}
		
		return null;
	}
	
	
	/// <summary>
	/// Compares the enums' numeric values, so asking for one trophy also counts levels that hold a
	/// higher-valued one.
	/// </summary>
	public int GetNumTrophiesOfType(LevelDef.Trophies trophy)
	{
		int cnt = 0;
		for(int i=0;i<levels.Count;i++)
		{
			if( (int)(levels[i].BestTrophy) >= (int)trophy)
			{
				cnt++;
			}
		}
		return cnt;
	}
	
	
	/// <summary>
	/// Looks at owned levels whose unlockLevel the best owned bike level reaches and whose trophy
	/// is above None and below Gold but still under what that bike level can attain. Of these it
	/// returns the level whose next trophy needs the lowest bike level. Example: candidates needing
	/// 4 and 2 give the second, and on a tie the earlier level stays. Returns null when no level
	/// qualifies.
	/// </summary>
	public LevelDef FindLevelWithHigherAttainableTrophy( )
	{
		int highestBikeLevel = UtilsMonoSceneSingleton<EKBikeMgr>.Instance.GetHighestLevelUnlockedAmongOwnedBikes( );

		int nextClosestLevelToUnlockedTrophy = -1;
		LevelDef closestLevelWithHigherTrophyForBike = null;
		
		for(int i=0;i<levels.Count; ++i)
		{
			if(!levels[i].Owned)
			{
				continue;
			}
			
			if(highestBikeLevel < levels[i].unlockLevel)
			{
				continue;
			}
			
			LevelDef.Trophies levelTrophy = levels[i].BestTrophy;
			
			if(levelTrophy <= LevelDef.Trophies.None || (int)levelTrophy >= (int)LevelDef.Trophies.Gold)
			{
				continue;
			}
			
			if(levelTrophy >=  levels[i].GetHighestAttainableTrophy(highestBikeLevel) )
			{
				continue;
			}
			
			if(nextClosestLevelToUnlockedTrophy == -1 || nextClosestLevelToUnlockedTrophy > levels[i].GetBikeLevelForNextTrophy() )
			{
				closestLevelWithHigherTrophyForBike = levels[i];
				
				nextClosestLevelToUnlockedTrophy = closestLevelWithHigherTrophyForBike.GetBikeLevelForNextTrophy();
			}
			
		}
		
		return closestLevelWithHigherTrophyForBike;
	}
}
