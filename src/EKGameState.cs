// Manages the in-game state.
using UnityEngine;

/// <summary>
/// Runs a single static state machine for gameplay. Public entry methods store their arguments in
/// shared static parameter fields and call SetState, which runs ExitState and then EnterState.
/// EnterState's switch updates currentGameState, raises the matching static event and handles
/// control, video recording, sound and HUD calls. Several states chain into others inside
/// EnterState: InitLevel normally ends in PreRun, and Crash and EndRunBikeOffScreen both end in
/// RunFinished. Guards in the entry methods read currentGameState to drop events that arrive in the
/// wrong state. Run statistics are read and written through TDPlayerPrefs.
/// </summary>
public class EKGameState : MonoBehaviour
{
	// User-level states.
    public enum GameState
    {
        Idle,
		InitLevel,
		Restart,
        PreRun,
		JumpIntro,
        StartRun,
        EndOfRunGrounded,
        EndRunBikeOffScreen,
        StartJumpReached,
        EndJumpReached,
        Crash,
		RunFinished,
        Pause,
		Quit,
		Rewind
    }
	
	/// <summary>
	/// Most of these events are raised from EnterState when their state is entered, with arguments
	/// taken from the parameter fields below; onCrashFinished is raised from CrashFinished instead.
	/// </summary>
	public static System.Action	onInitLevel;
	public static System.Action	onRestart;
	public static System.Action	onRestart2;
	public static System.Action	onRewind;
	public static System.Action	onPreRun;
    public static System.Action<bool> onJumpIntro;	
	public static System.Action<Vector2>	onStartRun;
	public static System.Action	onEndRunGrounded;
	public static System.Action<Vector2> onBikeOffScreen;
    public static System.Action<Vector3> onStartJumpReached;
    public static System.Action<Vector3> onEndJumpReached;
	public static System.Action<Vector2,int>	onCrash;
	public static System.Action	onCrashFinished;
	public static System.Action<bool>	    onPause;
	public static System.Action<bool,bool>	onRunFinished;
	public static System.Action onQuit;

	static GameState currentGameState = GameState.Idle;
	/// <summary>
	/// The state to return to on Pause(false). It is captured only when Pause is entered from a
	/// state other than Pause, so a second Pause(true) does not overwrite it with Pause.
	/// </summary>
	static GameState pausedState = GameState.Idle;
	
	/// <summary>
	/// These fields pass arguments from the public entry methods to EnterState. Each entry method
	/// must assign them before calling SetState, and they keep their last values between calls.
	/// </summary>
	static bool boolParam = false;
	static bool bool2Param = false;
	/// <summary>
	/// Also carries the Vector3 positions given to StartJumpReached and EndJumpReached. The
	/// implicit conversion drops z, so those listeners receive z = 0.
	/// </summary>
	static Vector2 vector2Param = new Vector2( 0, 0 );
	static int intParam = 0;
	static float floatParam = 0f;
	static int bikeIDParam = 0;

	/// <summary>
	/// True from StartRun until StartJumpReached or RunFinished; read through AreMidRun.
	/// </summary>
	static bool midRun = false;

	// For easier track of events during run.
	public static bool jumpStarted = false;	
	public static bool runSuccesfull = false;
	
	// Here to allow overriding.
	static public System.Action<string> onCrashReason = null;

	/// <summary>
	/// EnterState can call back into SetState, so a single call may pass through several states
	/// before it returns.
	/// </summary>
	static void SetState( GameState newGameState )
	{
		ExitState( currentGameState );
		EnterState( newGameState );
	}
	
	static void EnterState( GameState newGameState )
	{
		// For example, Pause(true) during StartRun stores StartRun here, and a later Pause(false)
		// restores it in the Pause case below.
		if ( newGameState == GameState.Pause && boolParam == true && currentGameState != GameState.Pause )
		{
			pausedState = currentGameState;
		}
		
		currentGameState = newGameState;
		switch ( newGameState )
		{
			// onInitLevel listeners run before Restart(). Restart may only set doDelayedRestart
			// and return if the crash screen is about to show.
			case GameState.InitLevel:
				//--- Order is relevant
				if ( onInitLevel != null )
				    onInitLevel();
				Restart();
				break;
			case GameState.Restart:				
				EKGame.Pridevel.gameObject.SetActive( true ); // in case a user die suddenly EKIxroTro is dissabled, and then needed to return to the game
                TDPlayerPrefsTimer.Paused = true;
                jumpStarted = false;
				if ( onRestart != null )
				    onRestart();
				if ( onRestart2 != null )
				    onRestart2();
				// The checkpoint is cleared and the rider reset only after both restart events.
				// Recording then stops and PreRun is entered, so the state normally reads PreRun
				// once this case returns.
				EKGame.Pridevel.ClearCheckpoint(); 		// clear check point when a full crash restart happens.
				EKGame.Pridevel.Man.ResetRiderAndBike();
				Debug.Log( "GameState.Restart VideoReplay.StopRecording" );
				VideoReplay.StopRecording( 0 );
				PreRun();
				break;
			// Unlike Restart, this keeps the checkpoint: the player and the HUD restore it, and
			// control is re-enabled without passing through PreRun or StartRun.
			case GameState.Rewind:
				EKGame.Pridevel.gameObject.SetActive( true ); // in case a user die suddenly EKIxroTro is dissabled, and then needed to return to the game
				TDPlayerPrefsTimer.Paused = true;
				jumpStarted = false;
				if ( onRewind != null )
					onRewind();
				EKGame.Pridevel.RestorePridevelCheckpoint(); // check point is rewinded in the next method.
				UtilsMonoSceneSingleton<FEHUD>.Instance.RestoreCheckpoint();
				EKControl.allowControl = true;
				
				// This sets the state directly instead of calling SetState, so onStartRun,
				// VideoReplay.Record and midRun are not touched, and a following Crash is accepted
				// as in a normal run.
				currentGameState = GameState.StartRun; // Jump to a state where you can crash.
				break;
			case GameState.PreRun:
                if ( onPreRun != null )
				    onPreRun();
				break;
            case GameState.JumpIntro:
                if ( onJumpIntro != null )
                {
                    onJumpIntro( boolParam );
                }				
				break;
            case GameState.StartRun:
                midRun = true;		
				if ( onStartRun != null )
				    onStartRun( vector2Param );
				Debug.Log( "GameState.StartRun Record" );
				VideoReplay.Record();	
				// Control is enabled only when no silver tip is shown and the HUD allows it;
				// otherwise EKControl.allowControl keeps its previous value.
				if ( EKTutorial.ShouldShowSilverTip() )
				{
						EKTutorial.ShowSilverTip();
				}
				else if ( UtilsMonoSceneSingleton<FEHUD>.Instance.ShouldAllowUserControl() )
				{
					EKControl.allowControl = true;
				}
				
                break;
		    case GameState.EndOfRunGrounded:
                if ( onEndRunGrounded != null )
				    onEndRunGrounded();	
				break;
		    case GameState.EndRunBikeOffScreen:
                if ( onBikeOffScreen != null )
                    onBikeOffScreen( vector2Param );
				// Achievements are updated before RunFinished(true) marks the level completed. The
				// player object is hidden only after the nested RunFinished state has run its
				// listeners.
				UpdateRunAchievementsAndChallenges();				
				RunFinished( true );
				EKGame.Pridevel.gameObject.SetActive( false );
				break;		
			case GameState.StartJumpReached:
                jumpStarted = true;
                midRun = false;
				EKGame.Pridevel.ValidateChekpoint(); // If fail in checkpoint, then go to Restart and recover all checkpoints.
                if ( onStartJumpReached != null )
				    onStartJumpReached( vector2Param );
				break;
			case GameState.EndJumpReached:
                if ( onEndJumpReached != null )
				    onEndJumpReached( vector2Param );
				break;
			case GameState.Crash:
                SoundMgr.audioGameState = "crashed";
				if ( onCrash != null )
				    onCrash( vector2Param, bikeIDParam );
				// The crash becomes an unsuccessful RunFinished, so when this returns
				// currentGameState reads RunFinished unless a listener changed it.
				RunFinished( false );
				break;
		    case GameState.RunFinished:
				EKControl.allowControl = false;
		        // This only ever sets IsCompleted to true, so a failed run never clears an earlier
		        // completion.
		        if ( boolParam && LevelMgr.CurrentLevel.IsCompleted == false )
		            LevelMgr.CurrentLevel.IsCompleted = boolParam;

                midRun = false;
				if ( onRunFinished != null )
				    onRunFinished( boolParam, bool2Param );
				// To continue from crashed.
				if ( boolParam == true )
                {
                    FETrophies.NextEndRunScreen();
                }
				else
				{
                    // Reward coins for crash.
                    // The user has to crash in a specified point
                    UtilsMonoSceneSingleton<FEHUD>.Instance.coins.AwardCoins("Crash" + LevelMgr.CurrentLevel.numericID);
					UtilsMonoSceneSingleton<FEHUD>.Instance.CrashedButtons();
				}			    	
			    break;
			case GameState.Pause:
			    if ( onPause != null )
				    onPause( boolParam );
                VideoReplay.PauseRecording( boolParam );
                TDPlayerPrefsTimer.Paused = !boolParam;
				if ( boolParam == false )
				{
					// Unpausing returns to the state stored on entry to Pause without re-running
					// that state's entry code.
					currentGameState = pausedState;
				}
			    break;
			case GameState.Quit:
				Debug.Log( "GameState.Quit VideoReplay.StopRecording" );
                VideoReplay.StopRecording( 0 );
                TDPlayerPrefsTimer.Paused = false;
				EKControl.allowControl = false;
			    onPause( false );
				// The engine audio object is destroyed and its static reference cleared, so no
				// stale reference survives into the next level.
				GameObject.Destroy( SoundMgr.currentEngineAudio );
				SoundMgr.currentEngineAudio = null;
				if ( onQuit != null )
					onQuit();
			    break;
		}
	}
	
	static void ExitState( GameState oldGameState )
	{
	}

	public static void InitLevel()
	{
		LevelMgr.CurrentLevel.NewState = LevelDef.NewStates.Played;
		SetState( GameState.InitLevel );
	}

	static bool doDelayedRestart = false;
	public static bool WaitingForDelayedRestart()
	{
		return doDelayedRestart;
	}
	
	/// <summary>
	/// Restart is deferred when the state is Crash or the crash screen is about to show, and
	/// FECrashed allows a restart. In that case only the flag is set, and WaitingForDelayedRestart
	/// exposes it. When reportAQuitLevel is true, QuitCount is increased and a "retry" metric is
	/// logged at the rider body's position before restarting.
	/// </summary>
	public static void Restart( bool reportAQuitLevel = false )
	{
		// If the user has just crashed, then just re-start.
		if ( ( currentGameState == GameState.Crash || FECrashed.IsAboutToShow() ) && FECrashed.CanRestart() )
		{
			doDelayedRestart = true;
			return;
		}
		doDelayedRestart = false;
		
		if ( reportAQuitLevel )
		{
			LevelMgr.CurrentLevel.QuitCount++;
			MetricsCrash( EKGame.Pridevel.Man.body.transform.position, "retry");
		}
		SetState( GameState.Restart );
	}

	public static void Rewind()
	{
		SetState( GameState.Rewind );
	}
	
	public static void PreRun() 
	{
		SetState( GameState.PreRun );
	}

    public static void JumpIntro( bool show )
    {
        boolParam = show;
        SetState( GameState.JumpIntro );
    }
	
	public static void StartRun( Vector2 startPosition ) 
	{
        vector2Param = startPosition;
		// The bike ID is captured at run start, so onCrash reports the bike that began the run.
		bikeIDParam = EKBikeMgr.SelectedBikeID;
		SetState( GameState.StartRun );
	}

	public static void EndOfRunGrounded()
	{
		// Ignored while in Crash, so the bike landing after a crash cannot replace the crash
		// state.
		if ( currentGameState == GameState.Crash  )
			return;

		SetState( GameState.EndOfRunGrounded );
	}

	public static void EndRunBikeOffScreen( Vector2 bikePosition )
	{
		if ( currentGameState == GameState.Crash  )
			return;

		// A successful jump is counted in the stored statistics before the off-screen state is
		// entered.
		SuccessfulJumps++;
        vector2Param = bikePosition;
		SetState( GameState.EndRunBikeOffScreen );
	}
	
	public static void StartJumpReached( Vector3 endJumpPos )
	{
		// Every jump start increases the attempt count, whether or not the jump later succeeds.
		JumpsAttempted++;
        vector2Param = endJumpPos;
		SetState( GameState.StartJumpReached );
	}
	
	public static void EndJumpReached( Vector3 endJumpPos )
	{
        vector2Param = endJumpPos;
		SetState( GameState.EndJumpReached );
	}
	
	public static void Crash( Vector2 ragdollPosition, string reason, string subReason )
	{
		// onCrashReason is raised before the guard, so it also fires for crashes that are then
		// ignored. Crashes arriving in RunFinished, EndRunBikeOffScreen, Quit or Pause are
		// dropped. Accepted crashes update the global and per-level counters and log metrics
		// before the state changes.
		if ( EKGameState.onCrashReason != null )
			EKGameState.onCrashReason( reason );
		
		// If we got a crash event already ignore any others!!
		if ( currentGameState == GameState.RunFinished
		|| currentGameState == GameState.EndRunBikeOffScreen
		|| currentGameState == GameState.Quit
		|| currentGameState == GameState.Pause
			)
			return;

		TotalCrashes++;
		LevelMgr.CurrentLevel.CrashCount++;
		MetricsCrash( ragdollPosition, reason);

        vector2Param = ragdollPosition;
		SetState( GameState.Crash );

		// Sound things
		SoundMgr.StopStinger( "PreRampDrama" );
		SoundMgr.StopStinger( "VoiceFlashBack" );
		SoundMgr.PlayStinger("Ouch", true);
		SoundMgr.PlaySoundEffect("CrashStandard", UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
		Fabric.EventManager.Instance.PostEvent("Engine", Fabric.EventAction.StopSound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject );
		Fabric.EventManager.Instance.PostEvent("EngineStop", Fabric.EventAction.PlaySound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject );
	}
	
	/// <summary>
	/// Logs one analytics event named "stage_failed_" plus the level's metricsID. The level
	/// counters are read at call time; Crash increases CrashCount first, so the reported count
	/// includes the current crash.
	/// </summary>
	public static void MetricsCrash( Vector2 ragdollPosition, string reason)
	{
		// Track changes per stage & bike.
		System.Collections.Generic.Dictionary<string, System.Object> allParams 
        = new System.Collections.Generic.Dictionary<string, System.Object>();

		allParams.Add( "reason", reason );
		allParams.Add( "bike_used", EKBikeMgr.GetBikeByID( EKBikeMgr.UsedBikeID ).name ); // Track
		// Buckets x to the nearest multiple of 10: x = 137 gives 13.7, which rounds to 14, and
		// times 10 is 140.
		allParams.Add( "crash_x10", Mathf.Round( ragdollPosition.x/10)*10 ); // How often are crashes happening in a bucket
		allParams.Add( "crash_coordinates", ragdollPosition.x+","+ragdollPosition.y ); // Where exactly is crashing
		LevelDef def = LevelMgr.CurrentLevel;
		// target_trophy is the enum value one step above the best trophy earned; a level already
		// at Gold reports None.
		LevelDef.Trophies myTrophy = def.BestTrophy;
		// Added 20/02/2015 to fine crashes on achievements the user didn't get.
		if ( myTrophy == LevelDef.Trophies.Gold )
			myTrophy = LevelDef.Trophies.None;
		else
			myTrophy = myTrophy + 1;

		allParams.Add("target_trophy", myTrophy.ToString() );
		
		allParams.Add( "count_crash", def.CrashCount );
		allParams.Add( "count_success", def.SuccessCount );
		allParams.Add( "count_start", def.StartCount );
		allParams.Add( "count_quit", def.QuitCount );
		
		RenrivanMetrics.LogEvent( "stage_failed_" + def.metricsID, allParams );
	}

	public static void CrashFinished()
	{
		// Acts only in Crash or RunFinished; after a crash the state is usually RunFinished,
		// because Crash chains into it.
		if ( currentGameState == GameState.Crash || currentGameState == GameState.RunFinished )
		{
			if ( onCrashFinished != null )
				onCrashFinished();
			
			if (SoundMgr.lastJumpAudioFlag)
			{
				UtilsMonoSceneSingleton<SoundMgr>.Instance.SetLastRampAudioFlag(false);
			}
			
			FECrashed.EnterCashed();
		}
	}

	public static void RunFinished( bool success )
	{
		// GamesPlayed increases for every finished run, successful or not. bool2Param is true only
		// for a successful run whose time LevelMgr.UpdateBestTime reports as a new best, and both
		// flags reach onRunFinished.
		GamesPlayed++;

		runSuccesfull = boolParam = success;
        bool2Param = false;
		if ( success )
		{
            bool2Param = LevelMgr.UpdateBestTime( UtilsMonoSceneSingleton<FEHUD>.Instance.GetTime() );
			SoundMgr.PlayStinger( "StingerPositive", true );
			SoundMgr.MusicPlayer( "TrophyMusic", false );
		}

        SetState( GameState.RunFinished );
    }

	public static void Pause( bool pause )
	{
		// Dropped while in Crash. Otherwise boolParam carries pause or resume into the shared
		// Pause state.
		if ( currentGameState == GameState.Crash )
			return;

		boolParam = pause;
		SetState( GameState.Pause );
	}

	public static void Quit()
	{
		// Quit coins are awarded and the coin bar is refreshed before the Quit state runs its
		// teardown.
		UtilsMonoSceneSingleton<FEHUD>.Instance.coins.AwardCoins("Quit");
        UtilsMonoSceneSingleton<FEInfoBar>.Instance.InstantlyUpdateCoins();
		SetState( GameState.Quit );
	}

	public static bool IsPaused()
	{
		return currentGameState == GameState.Pause ;
	}

	public static bool AreMidRun()
	{
		return midRun;
	}
	
	public static bool CanUserRestartOrPause()
	{
		// The checks run in order. A crash blocks unless FECrashed allows a restart, a grounded
		// end blocks unless the rider is stuck, and a tutorial or disabled input always blocks.
		if ( currentGameState == GameState.Crash && !FECrashed.CanRestart() ) // crash state blocks restart or pause.
			return false;
		if ( currentGameState == GameState.EndOfRunGrounded && !EKGame.Pridevel.Man.GetPridevelStateAndScoring().IsStuck() )
			return false;
		if ( EKTutorial.IsInTutorial || UtilsHistory.IsInputDisabled )  // tutorial steer control.
			return false;
		Debug.Log( "Can Pause state = " + currentGameState );
		return true;
	}
	
	public static bool IsQuitting()
	{
		return currentGameState == GameState.Quit ;
	}

	/// <summary>
	/// Runs on an off-screen finish. Helmet 12 unlocks when the run finishes level 750 or 850 and
	/// the other of the two is already completed; otherwise its progress is set to 0.5. Level 950
	/// unlocks helmet 20, and selected bike 3 unlocks helmet 10 on any level.
	/// </summary>
	private static void UpdateRunAchievementsAndChallenges()
	{
		LevelMgr.CurrentLevel.UpdateObstacleChallangesAndStats();

		switch ( LevelMgr.CurSelectedLevelID )
		{
			case 350:
			case 650: // Bmx.
				break;
			case 750: // Car.
				LevelDef bmxChallengeLevel = LevelMgr.GetLevelByID( 850 );
				if ( bmxChallengeLevel && bmxChallengeLevel.IsCompleted )
				{
					EKHelmetMgr.UnlockHelmet( 12 );
				}
				else
				{
					EKHelmetDef helmet = EKHelmetMgr.GetHelmet( 12 );
					helmet.SetProgress( 0.5f );
				}
				
				break;
			case 850: // Bmx challenge
				LevelDef finalChallange = LevelMgr.GetLevelByID( 750 );
				if ( finalChallange && finalChallange.IsCompleted )
				{
					EKHelmetMgr.UnlockHelmet( 12 );
				}	
				else
				{
					EKHelmetDef helmet = EKHelmetMgr.GetHelmet( 12 );
					helmet.SetProgress( 0.5f );	
				}
				break;
			case 950: // Sky High.
				// Unlocked when completing  the level.
				EKHelmetMgr.UnlockHelmet( 20 );
				break;
		}
		
		if ( EKBikeMgr.SelectedBikeID == 3 )
			EKHelmetMgr.UnlockHelmet( 10 );
	}
	
	// Analytics
	public static float PlayTime
	{
		// Each statistic is read from or written to TDPlayerPrefs on every access, so an increment
		// is a get followed by a set.
		get { return TDPlayerPrefs.GetFloat( "StatPlayTime" ); }
		set { TDPlayerPrefs.SetFloat( "StatPlayTime", value ); }
	}

	public static int GamesPlayed
	{
		get { return TDPlayerPrefs.GetInt( "StatGamesPlayed" ); }
		set { TDPlayerPrefs.SetInt( "StatGamesPlayed", value ); }
	}

	public static int JumpsAttempted
	{
		get { return TDPlayerPrefs.GetInt( "StatJumpsAttempted" ); }
		set { TDPlayerPrefs.SetInt( "StatJumpsAttempted", value ); }
	}

	public static int SuccessfulJumps
	{
		get { return TDPlayerPrefs.GetInt( "StatSuccessfulJumps" ); }
		set { TDPlayerPrefs.SetInt( "StatSuccessfulJumps", value ); }
	}
	
	public static int TotalCrashes
	{
		get { return TDPlayerPrefs.GetInt( "StatTotalCrashes" ); }
		set {
				TDPlayerPrefs.SetInt( "StatTotalCrashes", value );

				// Helmet 8 progress is the crash total divided by 433, capped at 1. For example,
				// 216 crashes give about 0.499, and 433 or more give 1. The total is read back
				// through the getter right after it is written.
				float progress = Mathf.Min( TotalCrashes / 433.0f, 1.0f );
				EKHelmetMgr.SetHelmetProgress( 8, progress );
		}
	}
}
