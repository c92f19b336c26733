using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class UniSocialAchievementID {
	
	// platform means eg google or steam but maybe could allow multiple accounts on the same platform, used as a key for the correct UniSocialPlatform
	public string               platformID;
	// this is the platforms eg google play or steam achivement ID
	public string               platformAchievementID;

	// UniSocialAchievementsPlatform associated with this ID - caches on first call to Platform
	UniSocialAchievementsPlatform platform;

	/// <summary>
	/// The platform is looked up once and cached. It stays null, and is looked up again, until
	/// platformID resolves.
	/// </summary>
	public UniSocialAchievementsPlatform Platform {
		get {
	        if (platform == null)
	        {
	            UniSocialPlatform curPlatform = UniSocialPlatform.GetPlatform(platformID);
	            if (curPlatform != null)
	                platform = curPlatform.AchievementPlatform; 
	        }
	        return platform;
		}
	}
	
	/// <summary>
	/// Set the progress (0-1) of the achievement in the platform, toastShown used to trigger a level specific incremental popup of the achievement identified by the ID
	/// e.g. use toastShown to stop an achievement being revealed twice, or if the current level is already showing achievement info then don't show an additional notification
	/// </summary>
	/// <returns><c>true</c>, if progress was set, <c>false</c> if this identifies that a toast was shown by the platform eg after a long wait</returns>
	/// <param name="progress">Progress.</param>
	/// <param name="toastShown">If set to <c>true</c> toast shown so far.</param>
    public bool SetProgress(float progress,bool toastShown) {
        UniSocialAchievementsPlatform thisPlatform = Platform;
        if (thisPlatform != null)
        {
            return Platform.AchievementSetProgress(platformAchievementID, progress, toastShown);
        }
        return false;
    }
	/// <summary>
	/// Gets the progress (0-1) of the achievement, uses curProgress to allow platform classes to also TDPlayerPrefs
	/// </summary>
	/// <returns>The progress.</returns>
	/// <param name="curProgress">last stored progress</param>
    public float GetProgress(float curProgress) {
        UniSocialAchievementsPlatform thisPlatform = Platform;
        if (thisPlatform != null)
        {
            return Platform.AchievementGetProgress(platformAchievementID, curProgress);
        }
        return -1;
    }
	/// <summary>
	/// Gets the description of the ach for the platform
	/// </summary>
	/// <returns>The description.</returns>
	/// <param name="completed">If set to <c>true</c> achievement completed</param>
    public string GetDescription(bool completed) {
        if (platform != null)
        {
            return Platform.AchievementGetDescription(platformAchievementID, completed);
        }
        return null;
    }
	
}


[Serializable]
public class UniSocialAchievement {

	// ID used in game behaviours to identify the achievement and register progress
	public string gameID;
	// map of ID in all platforms that this game supports - should only contain a maximum of 1 item where multiple logging in isn't yet supported
	public UniSocialAchievementID[] platforms;
	// dictionary of the above with platformIDs as keys
	Dictionary<string,UniSocialAchievementID> platformsDict;
	
	// holds the achievements progress - stored locally
	float curProgress=0;

	/// <summary>
	/// Gets the progress of the ach
	/// </summary>
	/// <returns>The progress.</returns>
	public float GetProgress() {
		return (curProgress);
	}

	/// <summary>
	/// gets the ID in the given platform
	/// </summary>
	/// <returns>The platform achievement I.</returns>
	/// <param name="platformID">Platform ID.</param>
	public string GetPlatformAchievementID(string platformID) {
        // The lookup is built lazily on first use. A duplicate platformID in platforms makes Add
        // throw.
        if (platformsDict == null)
        {
            platformsDict = new Dictionary<string, UniSocialAchievementID>();
            for (int a = 0; a < platforms.Length; a++)
            {
                platformsDict.Add(platforms[a].platformID, platforms[a]);
            }
        }
		
		UniSocialAchievementID id=null;
		if(platformsDict.TryGetValue(platformID,out id)==true) {
			return id.platformAchievementID;
		}
		Debug.Log("NotFound "+platformID);
		return null;
	}
	
	/// <summary>
	/// Sets the progress of the ach in all platforms, popping up in each if it hasn't been revealed in this level before
	/// </summary>
	/// <param name="progress">Progress - where 0-1</param>
	public void SetProgress(float progress) {
		

		if(progress>1) {
			progress=1;
		}
		if(progress<curProgress) {
			// ignore, cant regress
			return;
		}
		bool toastShown=false;
		// go backwards through platforms ie order placed in platforms defines user's platform preference order
		for(int a=platforms.Length-1;a>=0;a--) {
			toastShown|=platforms[a].SetProgress(progress,toastShown);
		}
		
		// Storage keeps the largest value, so the local record never goes down.
		TDPlayerPrefs.SetFloat("Ach"+gameID,progress,TDPlayerPrefsSyncType.Largest,0);
		if(curProgress != progress) {
			if(UniSocialAchievements.OnProgressed != null) {
				UniSocialAchievements.OnProgressed(this);
			}
			if(progress>= 1 && UniSocialAchievements.OnCompleted != null) {
				UniSocialAchievements.OnCompleted(this,toastShown);
			}
			curProgress=progress;
		}
		
	}
	
	/// <summary>
	/// Gets the progress of the achievement from all the platforms including local storage
	/// </summary>
	/// <param name="platform">Platform ID or null to check all platforms</param>
	public bool UpdateProgress(string platform) {
		
		curProgress=Mathf.Max(curProgress,TDPlayerPrefs.GetFloat("Ach"+gameID,0));

		float lastProgress=curProgress;
		for(int a=platforms.Length-1;a>=0;a--) {
			if(platform == null || platform == platforms[a].platformID) {
                curProgress = Mathf.Max(curProgress, platforms[a].GetProgress(curProgress));
			}
		}
		return (lastProgress != curProgress);

	}
	/// <summary>
	/// Is this achievement complete.
	/// </summary>
	/// <value><c>true</c> if this instance is achieved; otherwise, <c>false</c>.</value>
	public bool IsAchieved {
		get {
			return GetProgress()>=1;
		}
	}
	/// <summary>
	/// Get the descriptive text for the achievement
	/// </summary>
	/// <value>The desc.</value>
	public string Desc {
		get {
			bool completed=IsAchieved;
            // Get highest priority platform desc
            float priority = float.MaxValue;
            string desc=null;
			for(int a=platforms.Length-1;a>=0;a--) {
                UniSocialAchievementsPlatform p=platforms[a].Platform;
                if (p != null && p.Priority < priority) {
                    string thisDesc = platforms[a].GetDescription(completed);
                    if (thisDesc != null)
                    {
                        desc = thisDesc;
                        priority = p.Priority;
                    }
                }
			}
            if (desc == null)
            {
                string baseString = "Ach" + gameID + "Desc";
                string doneMsg = baseString + "Done";
                if (completed && Language.Has(doneMsg))
                { // single string localisation
                    return Language.Get(doneMsg);
                }
                return Language.Get(baseString);
            }
            return desc;
		}
	}
	
	/// <summary>
	/// Gets the name.
	/// </summary>
	/// <value>The name.</value>
	public string Name {
		get {
			string name=null;
			
			if(name==null) {
				string baseString="Ach"+gameID+"Name";
				return Language.Get(baseString);
			}
			return name;
		}

		
	}

}

/// <summary>
/// Uni social manager to handle achievements
/// </summary>

public class UniSocialAchievements : ScriptableObject {
    public UniSocialAchievement[] achievements = new UniSocialAchievement[0];

    // shouldn't include dictionaries in serilisation
    public static Dictionary<string, UniSocialAchievement> allAchievements = new Dictionary<string, UniSocialAchievement>();

    /// <summary>
    /// The bool argument is the toastShown reported by the platforms.
    /// </summary>
    public static Action<UniSocialAchievement, bool> OnCompleted = null;
	public static Action<UniSocialAchievement> OnProgressed = null;
	public static Action onAchievmentDataReceived = null;

    static UniSocialAchievements instance = null;
    public static UniSocialAchievements Instance { get { return instance; } }

    static bool firstUpdate = true;

	public static void Load(string path) {
        instance = Resources.Load(path, typeof(UniSocialAchievements)) as UniSocialAchievements;
	}
	public static void UpdateAchievements(string platform=null) {
        if(Instance!=null) {
            Instance.DoUpdateAchievements(platform);
        }
    }
    void DoUpdateAchievements(string platform=null) {
		bool gotChanges=false;
		for(int a=0;a<achievements.Length;a++) {
			gotChanges|=achievements[a].UpdateProgress(platform);
		}
		
		// onAchievmentDataReceived fires on the first update even with no changes. firstUpdate
		// stays true until a listener is attached.
		if(gotChanges || firstUpdate) {
			if(onAchievmentDataReceived!=null) {
				firstUpdate=false;
				onAchievmentDataReceived();
			}
		}
	}

	public void OnEnable() {
		UpdateDictionaries();
		
		if(Application.isPlaying) {
			instance=this;
			UpdateAchievements();
		}
	}
	
	/// <summary>
	/// Duplicate gameIDs make Add throw.
	/// </summary>
	public void UpdateDictionaries() {
		allAchievements.Clear();
		
		foreach(UniSocialAchievement ach in achievements) {
            allAchievements.Add(ach.gameID, ach);
        }
	}


	
	public static void SetProgress(string gameID,float progress) {
		// Stores the larger of the new and saved values. A missing key reads as -1, so any
		// progress is saved.
		TDPlayerPrefs.SetFloat("Ach"+gameID,Mathf.Max(progress,TDPlayerPrefs.GetFloat("Ach"+gameID,-1)),TDPlayerPrefsSyncType.Largest,0);
		UniSocialAchievement ach=GetAchievement(gameID);
        if (ach!=null)
        {
            ach.SetProgress(progress);
        } else
        {
            Debug.Log("Achievement SetProgress " + gameID + " not found");
        }
	}
	
	public static UniSocialAchievement GetAchievement(string gameID) {
        if (gameID == null)
            return null;
        UniSocialAchievement ret;
        allAchievements.TryGetValue(gameID, out ret);
        return ret;
		
	}

	public static float GetProgress(string gameID) {
		float progress=-1;
		UniSocialAchievement ach=GetAchievement(gameID);
		// Local storage is read even for unknown IDs, so an unregistered gameID can still report
		// saved progress.
		progress=TDPlayerPrefs.GetFloat("Ach"+gameID,0);

		if(ach!=null) {
            progress = Mathf.Max(ach.GetProgress(), progress);
		} else {
		}
		return progress;
	}
	
	/// <summary>
	/// Platforms are tried in list order, and the first one that shows its list ends the loop.
	/// </summary>
	public static void Show() {
        Debug.Log("Show Achievements");
        // in order of platform priority see if the platform can show the acheivements list
        // only the first platform that can do that will show it
        // no use to show for all platforms as likely they will display volatily to the user and eat any results back to the game
        for (int a = 0; a < UniSocialPlatform.Count; a++)
        {
            UniSocialPlatform p = UniSocialPlatform.Platforms[a];
            bool didShow = p.AchievementPlatform.Show();
            Debug.Log("Show "+p.ID+" = "+didShow);
            if (didShow)
                return;
        }
	}
    public static bool CanShow()
    {
        for (int a = 0; a < UniSocialPlatform.Count; a++)
        {
            UniSocialPlatform p = UniSocialPlatform.Platforms[a];
            if (p.AchievementPlatform.CanShow())
                return true;
        }
        return false;
    }
}
