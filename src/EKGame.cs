using UnityEngine;


// Game container (singleton).
// Has references to players and general game things.
public class EKGame : MonoBehaviour
{
	public Camera gameDataGameCanmera;
	static private EKFollowMan levelFollowMan = null;

	public static Camera LevelCamera
	{
		// Null when the follow camera cannot be found yet, so callers must check before using it.
		get { return LevelFollowMan != null ? LevelFollowMan.GetComponent<Camera>() : null; }
	}

	public static Transform LevelFollow
	{
		get
		{
			EKFollowMan followMan = LevelFollowMan;
			return followMan != null ? followMan.GetCameraFollow() : null;
		}
	}

	public static EKFollowMan LevelFollowMan 
	{
		get
		{
			// The reference is cached after the first successful lookup; while the "GameCamera"
			// prefab is not instanced this returns null and the lookup is retried on the next
			// access.
			if ( levelFollowMan == null )
			{
				UtilsPrefabSingleton lCameraInstance = UtilsPrefabSingleton.GetInstance( "GameCamera" );
				levelFollowMan = lCameraInstance != null ? UtilsPrefabSingleton.GetInstance( "GameCamera" ).GetComponent<EKFollowMan>() : null;
			}

			return levelFollowMan;
		}
	}

	// Our "player".
	static private EKIxroTro mainPridevel;

	public static EKIxroTro Pridevel
	{
		get { return mainPridevel; }
	}

	public static GameObject PridevelGo
	{
		get { return mainPridevel != null ? mainPridevel.gameObject : null; }
	}

	static private Camera guiCamera;

	public static Camera GUICamera
	{
		get
		{
			// Cached only once found, so early calls log and return null without blocking later
			// lookups.
			if ( guiCamera == null )
			{
				// Check if we are trying to access the camera but its not instanced yet.
				UtilsPrefabSingleton lCameraInstance = UtilsPrefabSingleton.GetInstance( "GUICamera" );
				if ( lCameraInstance != null )
				{
					guiCamera = lCameraInstance.GetComponent<Camera>();
				}
				else
				{
					Debug.Log( "GUI camera called too early" );
				}
			}

			return guiCamera;
		}
	}

	void Awake()
	{
		// Gameplay camera makes GUI quite busy so turn it off until we need it.
		if ( gameDataGameCanmera )
		{
			gameDataGameCanmera.gameObject.SetActive( false );
		}		
	}
	
	void Start ()
	{
		UtilsScene.CallWhenLoaded( "AllLoaded", AllLoaded );
	}

	static bool doDelayedQuit = false;
	/// <summary>
	/// Runs once every scene reports "AllLoaded"; until then Pridevel and PridevelGo are null.
	/// </summary>
	void AllLoaded( object userData )
	{
		mainPridevel = EKIxroTro.Create( 0, 1, transform );
		mainPridevel.BindItems( BindItem.root );		
	}

	/// <summary>
	/// Requires AllLoaded to have run, since mainPridevel is used without a null check.
	/// </summary>
	public static void SetupBikeAndPridevel()
	{
		mainPridevel.Setup( EKBikeMgr.SelectedBikeID, EKOutfitMgr.CurSelectedOutfitID );
		
		mainPridevel.Man.ApplyHelmet( EKHelmetMgr.CurSelectedHelmet );

		mainPridevel.Bike.ShowShadow = true ;
		mainPridevel.Man.ShowShadow  = true;
	}


	public static void SwitchLevelCamera( bool useLevelCam )
	{
		// Throws if the level camera is not instanced, because LevelCamera can be null.
		LevelCamera.gameObject.SetActive( useLevelCam );
		GUICamera.clearFlags = CameraClearFlags.Nothing;

		UtilsMonoSceneSingleton<SoundMgr>.Instance.SetCurrentCamera( LevelCamera , useLevelCam );
	}
	
	public static bool WaitingForDelayedQuit()
	{
		return doDelayedQuit;
	}
	
	// Called when user has quit/completed run.
	public static void Quit( bool goToLevels = true , bool alreadyDoneQuit = false )
	{
		if ( FECrashed.IsAboutToShow() )
		{
			doDelayedQuit = true;
			return;
		}
		doDelayedQuit = false;
		FECrashed.Cancel();
		
		LevelMgr.LeaveLevel();
				
		if ( goToLevels )
		{
			LevelDef levelDef = LevelMgr.CurrentLevel;
			// Move back up to the group.
			LevelDef groupDef = levelDef.transform.parent.GetComponent<LevelDef>();
			if ( groupDef == null )
				groupDef = levelDef;
			
	        UtilsHistory.ResetAndTransitionTo( "Main/Setup/Levels/SubLevels", new object[] { null, null, null, groupDef }, true );
		}

		SwitchLevelCamera( false );
	
		Pridevel.gameObject.SetActive( false );

		// alreadyDoneQuit skips EKGameState.Quit when the state machine has already handled the
		// quit.
		if ( !alreadyDoneQuit )
			EKGameState.Quit();
	}
}
