/*
 * A scene singleton that turns game audio requests into named Fabric events, posted either on a
 * given object, on this object, or on the object found as "SoundManager". Init subscribes Restart,
 * Pause and Quit to EKGameState and OnDestroy removes them. Static state is kept across calls: the
 * current music piece, so that a repeated request does nothing; a list of crash prop sounds that
 * Quit stops; and the engine audio instance. SetThrottleSound runs the engine loops as a small
 * state machine driven by a speed value that the caller passes in and keeps.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundMgr : UtilsMonoSceneSingleton<SoundMgr>
{
    /// <summary>
    /// Restart subtracts this from the listener's local z, placing it 5 units below LevelFollow's
    /// depth in the listener's parent space.
    /// </summary>
    const float zOffset = 5f;
    GameObject _soundManagerGameObject;
    GameObject _bikeSoundGameObject;

    public GameObject soundManagerGameObject
    {
        get
        {
            return _soundManagerGameObject;
        }
        set
        {
            _soundManagerGameObject = value;
        }
    }

    public GameObject bikeSoundGameObject
    {
        get
        {
            return _bikeSoundGameObject;
        }
        set
        {
            _bikeSoundGameObject = value;
        }
    }

    /// <summary>
    /// This class only ever sets this to false, in KillCrashPropList, and only when that list has
    /// entries.
    /// </summary>
    static private bool _allowAudioPropTriggers = true;
    static public bool allowAudioPropTriggers
    {
        get
        {
            return _allowAudioPropTriggers;
        }
        set
        {
            _allowAudioPropTriggers = value;
        }
    }

    static private float _coinPitch = 1.0f;
    static public float coinPitch
    {
        get
        {
            return _coinPitch;
        }
        set
        {
            _coinPitch = value;
        }
    }

    static private string _audioGameState = null;
    static public string audioGameState
    {
        get
        {
            return _audioGameState;
        }
        set
        {
            _audioGameState = value;
        }
    }

    static private string _backButtonKiller = null;
    static public string backButtonKiller
    {
        get
        {
            return _backButtonKiller;
        }
        set
        {
            _backButtonKiller = value;
        }
    }
    static private float _coinPitchTimer = 0.0f;
    static public float coinPitchTimer
    {
        get
        {
            return _coinPitchTimer;
        }
        set
        {
            _coinPitchTimer = value;
        }
    }
    static private GameObject _currentEngineAudio = null;
    static public GameObject currentEngineAudio
    {
        get
        {
            return _currentEngineAudio;
        }
        set
        {
            _currentEngineAudio = value;
        }
    }

    /// <summary>
    /// Throttle play events are posted only when the state changes, so calling SetThrottleSound
    /// every frame does not restart the loops; "Off" resets this to "Nothing".
    /// </summary>
    private string previousThrottleState = "Nothing";
    private float increment = 0.05f; 
    /// <summary>
    /// Speed at which the up loop hands over to ThrottleMax. Example: 6.57 plus a 0.02 frame
    /// reaches 6.59, which is at least 6.58, so the value returned is 6.58 + 0.05 = 6.63.
    /// </summary>
    private float max = 6.58f;
    static private bool _lastJumpAudioFlag = false;
    static public bool lastJumpAudioFlag
    {
        get
        {
            return _lastJumpAudioFlag;
        }
        set
        {
            _lastJumpAudioFlag = value;
        }
    }

    private bool _accelerateAudio = false;
    public bool accelerateAudio
    {
        get
        {
            return _accelerateAudio;
        }
        set
        {
            _accelerateAudio = value;
        }
    }

	// HAS To HAVE THIS TO SET LISTENER POSITION!!!!
	public AudioListener audioListener;
	/// <summary>
	/// Pairs an event name with the object it was posted on, so that KillCrashPropList can stop it
	/// later.
	/// </summary>
	public class CrashPropList {
		public string _audioPropName { get; set; }
		public GameObject _audioPropGameObject { get; set; }
    public CrashPropList()
		{}
	}		
	

    /// <summary>
    /// Null means no piece is tracked, and MusicPlayer then stops nothing before it plays.
    /// </summary>
    static string _currentMusicPiece;
    static public string currentMusicPiece
    {
        get
        {
            return _currentMusicPiece;
        }
        set
        {
            _currentMusicPiece = value;
        }
    }

    /// <summary>
    /// Removes the handlers that Init added, so the static EKGameState events stop calling this
    /// instance once it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        EKGameState.onRestart -= this.Restart;
        EKGameState.onPause -= Pause;
        EKGameState.onQuit -= this.Quit;
    }

    /// <summary>
    /// Must run before the stinger and music methods, because those post on soundManagerGameObject,
    /// which is only set here.
    /// </summary>
    public override void Init()
    {
        EKGameState.onRestart += this.Restart;
        EKGameState.onPause += Pause;
        EKGameState.onQuit += this.Quit;

        // This code sets the initial values for all volumes.
        EKVolumes.ApplyAllVolumes();

        _soundManagerGameObject = GameObject.Find("SoundManager");
        soundManagerGameObject = _soundManagerGameObject;
    }

    /// <summary>
    /// Unmutes SFX first, then keeps the listener at x = 0 and y = 0 under its parent, with only z
    /// following LevelFollow. This requires audioListener to have a parent.
    /// </summary>
    void Restart()
    {
        Pause(false);

        // finally set the audio listener to the level camera
        if (audioListener != null)
        {
            audioListener.transform.localPosition = new Vector3(0, 0, audioListener.transform.parent.InverseTransformPoint(EKGame.LevelFollow.position).z - zOffset);
        }
    }

	/// <summary>
	/// Only three strings have an effect: "FlameFlare" and "FlameLoop" play, and "StopFlames" stops
	/// the loop; any other string does nothing.
	/// </summary>
	static public void PlayFlames (string flameType)
	{
		if (!UtilsMonoSceneSingleton<SoundMgr>.Exists()) return;

		if (flameType == "FlameFlare") {
			Fabric.EventManager.Instance.PostEvent("FlameFlare", Fabric.EventAction.PlaySound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.gameObject);
		}
		else if (flameType == "FlameLoop") {
			Fabric.EventManager.Instance.PostEvent("FlameLoop", Fabric.EventAction.PlaySound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.gameObject);
		}
		else if (flameType =="StopFlames") {
			Fabric.EventManager.Instance.PostEvent("FlameLoop", Fabric.EventAction.StopSound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.gameObject);
		}
	}
    
    /// <summary>
    /// Unlike most helpers here, this does not check that the singleton exists; the event is tied
    /// to the given object rather than to this manager.
    /// </summary>
    static public void PlaySoundEffect(string soundEffect, GameObject localGameObject)
    {
        Fabric.EventManager.Instance.PostEvent(soundEffect, Fabric.EventAction.PlaySound, null, localGameObject);
    }

    static public void StopSoundEffect(string soundEffect, GameObject localGameObject)
    {
        Fabric.EventManager.Instance.PostEvent(soundEffect, Fabric.EventAction.StopSound, null, localGameObject);
    }

    static public bool IsSoundEffectPlaying(string soundEffect, GameObject localGameObject)
    {
        if (Fabric.EventManager.Instance.IsEventActive(soundEffect, localGameObject))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

	// this is the sound that plays as the dial is changing. 
	static public void DialClickSound ()
	{
		if (!UtilsMonoSceneSingleton<SoundMgr>.Exists()) return;

		Fabric.EventManager.Instance.PostEvent("DialClick", Fabric.EventAction.PlaySound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.gameObject);
	}

	/// <summary>
	/// Intensity is set before the play is posted, so the crash starts with it; the two stingers
	/// are then stopped, which does nothing if there is no singleton.
	/// </summary>
	static public void PlayCrash (GameObject localGameObject, float intensityOfCrash)
	{
		Fabric.EventManager.Instance.SetParameter("CrashAB", "Intensity", intensityOfCrash, localGameObject);
		Fabric.EventManager.Instance.PostEvent("CrashAB", Fabric.EventAction.PlaySound, null, localGameObject);

		StopStinger("PreRampDrama");
		StopStinger("VoiceFlashBack");
	}

    static public void PlayBreakable(string eventName, float breakForce, GameObject localGameObject)	
	{
		if (eventName == null || !UtilsMonoSceneSingleton<SoundMgr>.Exists())
			return;
		
		// Caps the force at 1 with no lower bound: 2.5 becomes 1.0, while -0.3 passes through
		// unchanged.
		if (breakForce > 1.0f)
			breakForce = 1.0f;

		Fabric.EventManager.Instance.PostEvent(eventName, Fabric.EventAction.PlaySound, null, localGameObject);
		Fabric.EventManager.Instance.SetParameter(eventName, "intensity", breakForce, localGameObject);
	}

	static public void PlayRagDollSound (float volume)
	{	

		if (!UtilsMonoSceneSingleton<SoundMgr>.Exists()) return;

		Fabric.EventManager.Instance.PostEvent("RagDoll", Fabric.EventAction.PlaySound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.gameObject);
		// The volume is passed to Fabric as the SetVolume parameter after the sound is started.
		Fabric.EventManager.Instance.PostEvent("RagDoll", Fabric.EventAction.SetVolume, volume, UtilsMonoSceneSingleton<SoundMgr>.Instance.gameObject);
	}

	static public void PlayButtonSound (string buttonMessage)
	{
		if (buttonMessage == null || !UtilsMonoSceneSingleton<SoundMgr>.Exists())
			return;

		Fabric.EventManager.Instance.PostEvent(buttonMessage, Fabric.EventAction.PlaySound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.gameObject);
	}

	static public void PlayStinger (string stingerName, bool strict = true)
	{	
		if (!UtilsMonoSceneSingleton<SoundMgr>.Exists()) return;

		SoundMgr sound = UtilsMonoSceneSingleton<SoundMgr>.Instance;
		// In strict mode a stinger that is already playing is left alone, so it never overlaps
		// itself; non-strict posts every time.
		if (strict)
		{
			if (!Fabric.EventManager.Instance.IsEventActive(stingerName, sound.soundManagerGameObject))
			{
				Fabric.EventManager.Instance.PostEvent(stingerName, Fabric.EventAction.PlaySound, null, sound.soundManagerGameObject);
			}
		} 
		else
		{
			Fabric.EventManager.Instance.PostEvent(stingerName, Fabric.EventAction.PlaySound, null, sound.soundManagerGameObject);
		}
	}

	static public void StopStinger (string stingerName)
	{

		if (!UtilsMonoSceneSingleton<SoundMgr>.Exists()) return;

		Fabric.EventManager.Instance.PostEvent(stingerName, Fabric.EventAction.StopSound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.soundManagerGameObject);
	}

	/// <summary>
	/// Mutes or unmutes the whole SFXSubGroup1 group by setting its volume to 0 or 1; Restart calls
	/// it with false.
	/// </summary>
	static public void Pause (bool pause)
	{
		if (pause)
		{
			Fabric.EventManager.Instance.PostEvent("SFXSubGroup1", Fabric.EventAction.SetVolume, 0f, UtilsMonoSceneSingleton<SoundMgr>.Instance.gameObject);
		}
		else
		{
			Fabric.EventManager.Instance.PostEvent("SFXSubGroup1", Fabric.EventAction.SetVolume, 1f, UtilsMonoSceneSingleton<SoundMgr>.Instance.gameObject);
		}
	}

	private void Quit ()
	{
		KillCrashPropList();
	}

    /// <summary>
    /// Static, so it outlives any one SoundMgr instance and is shared between them.
    /// </summary>
    static private List<CrashPropList> _audioPropsCrashList = new List<CrashPropList>();
	
    /// <summary>
    /// Requires audioListener to be set. With true the listener rides on the camera at its local
    /// origin; with false it moves under this object's root and goes to the world origin. Restart
    /// later changes only its local z.
    /// </summary>
    public void SetCurrentCamera(Camera levelCamera, bool useLevelCamera)
    {
        if (useLevelCamera)
        {
            // determine whether we should attach it to the level camera
            audioListener.transform.parent = levelCamera.transform;
            audioListener.transform.localPosition = Vector3.zero;
        }
        else
        {
            // put it back to the root and clear it's position
            audioListener.transform.parent = transform.root;
            audioListener.transform.position = Vector3.zero;
        }
    }
	
	public void SetLastRampAudioFlag (bool flagState)
	{
		lastJumpAudioFlag = flagState;
	}

    static private GameObject audioPrefab = null;

    /// <summary>
    /// Each successful call instantiates a new copy, placed at the singleton's transform when one
    /// exists, and stores it in currentEngineAudio. When the resource is missing, it logs, returns
    /// null and keeps the previous value.
    /// </summary>
    static public GameObject LoadAudioPrefab(string prefabName)
	{
        audioPrefab = Resources.Load(prefabName) as GameObject;

		if (audioPrefab != null)
		{
            if (UtilsMonoSceneSingleton<SoundMgr>.Exists())
            {
                Transform locator = UtilsMonoSceneSingleton<SoundMgr>.Instance.transform;
                _currentEngineAudio = (GameObject)Object.Instantiate(audioPrefab, locator.position, locator.rotation);
            }
            else
            {
                _currentEngineAudio = (GameObject)Object.Instantiate(audioPrefab);
            }			

			return _currentEngineAudio;		
		}
		else
		{
			Debug.Log("Audio prefab" + prefabName + " missing");
			return null;
		}
	}

	/// <summary>
	/// Example with "A" current: MusicPlayer("B") stops A, plays B and tracks B;
	/// MusicPlayer("StopMusic") then stops B and clears the tracked piece. With
	/// allowCurrentToContinue set, the old piece keeps playing but only the new one is tracked
	/// afterwards.
	/// </summary>
	static public void MusicPlayer (string musicPiece, bool allowCurrentToContinue = false, float delay = 0f)
	{
        if (musicPiece == _currentMusicPiece || !UtilsMonoSceneSingleton<SoundMgr>.Exists())
            return;

        SoundMgr sound = UtilsMonoSceneSingleton<SoundMgr>.Instance;
		if ((!allowCurrentToContinue))
		{
			if (_currentMusicPiece != null)
			{
				Fabric.EventManager.Instance.PostEvent(_currentMusicPiece, Fabric.EventAction.StopSound, null, sound.soundManagerGameObject);
			}
		}

		if (musicPiece != "StopMusic")
		{
            Fabric.EventManager.Instance.PostEvent(musicPiece, Fabric.EventAction.PlaySound, null, sound.soundManagerGameObject);
            _currentMusicPiece = musicPiece;
		}
        else
        {
            _currentMusicPiece = null;
        }
	} 

	/// <summary>
	/// Clearing the tracked piece, without posting a stop for it, lets the next MusicPlayer call
	/// play even the same name again.
	/// </summary>
	public void SplashStop ()
	{
		Fabric.EventManager.Instance.PostEvent("Splash", Fabric.EventAction.StopSound, null, gameObject);
		Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.StopSound, null, gameObject);
		Fabric.EventManager.Instance.PostEvent("ThrottleDown", Fabric.EventAction.StopSound, null, gameObject);
        _currentMusicPiece = null;
	} 

	/// <summary>
	/// Only the "GameStart" message has an effect: it stops PreRampDrama on the given object if
	/// Fabric reports it active.
	/// </summary>
	static public void AudioClearUp (string message, GameObject localGameObject)
	{
		if (message == "GameStart")
		{
			if(Fabric.EventManager.Instance.IsEventActive("PreRampDrama", localGameObject))
			{
				Fabric.EventManager.Instance.PostEvent("PreRampDrama", Fabric.EventAction.StopSound, null, localGameObject);		
			}
		}
	}

    /// <summary>
    /// Entries are added as they come, so the same name and object can be listed more than once;
    /// each copy gets its own stop.
    /// </summary>
    static public void AddToPropList(string propToAdd, GameObject localGameObject)
    {

        if (_audioPropsCrashList == null)
        {
            _audioPropsCrashList = new List <CrashPropList>();
        }

		_audioPropsCrashList.Add(new CrashPropList{_audioPropName = propToAdd, _audioPropGameObject = localGameObject});
    }

    /// <summary>
    /// With an empty list this returns at once, leaving allowAudioPropTriggers as it was; otherwise
    /// it blocks further prop triggers, posts a stop for every entry and starts a fresh list.
    /// </summary>
    static public void KillCrashPropList()
    {
		int i = 0;
		int j = _audioPropsCrashList.Count;

		if (j == 0)
			return;

		allowAudioPropTriggers = false;
		
		for (i = 0; i < j; i++)
		{
			Fabric.EventManager.Instance.PostEvent(_audioPropsCrashList[i]._audioPropName, Fabric.EventAction.StopSound, null,  _audioPropsCrashList[i]._audioPropGameObject);				
		}

		_audioPropsCrashList.Clear();
        _audioPropsCrashList = new List<CrashPropList>();
       
    }

    /// <summary>
    /// The caller stores the returned value and passes it back on the next call. The up state adds
    /// deltaTime each call: from 0.5 at 60 frames per second it reaches max after about 365 calls.
    /// The down state subtracts deltaTime down to a floor of 0.01. "Off" stops all three loops and
    /// returns 0, and any other state returns 0 without posting anything.
    /// </summary>
    public float SetThrottleSound(string throttleState, float currentSpeed)
    {
        switch (throttleState)
        {
            case "ThrottleUp":

                if (previousThrottleState != "ThrottleUp")
                {
                    Fabric.EventManager.Instance.PostEvent("ThrottleDown", Fabric.EventAction.StopSound, null, gameObject);
                    Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.PlaySound, null, gameObject);
                    Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.SetPitch, currentSpeed, gameObject);
                    previousThrottleState = "ThrottleUp";
                }

                currentSpeed += Time.deltaTime;

                if (currentSpeed >= max)
                {
                    currentSpeed = max + increment;

                    // Makes sure ThrottleMax is started only once each time max is reached; the
                    // down and off states clear it.
                    if (!atMax)
                    {
                        Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.StopSound, null, gameObject);
                        Fabric.EventManager.Instance.PostEvent("ThrottleMax", Fabric.EventAction.PlaySound, null, gameObject);
                        atMax = true;
                    }

                }

                return currentSpeed;

            case "ThrottleDown":
                if (atMax)
                {
                    atMax = false;
                    Fabric.EventManager.Instance.PostEvent("ThrottleMax", Fabric.EventAction.StopSound, null, gameObject);
                }
                if (previousThrottleState != "ThrottleDown")
                {
                    Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.StopSound, null, gameObject);
                    Fabric.EventManager.Instance.PostEvent("ThrottleDown", Fabric.EventAction.PlaySound, null, gameObject);
                    // The down loop's pitch is the distance left to max, so releasing near full
                    // speed starts at a low value; past max, as the up loop leaves it, it is 0.
                    Fabric.EventManager.Instance.PostEvent("ThrottleDown", Fabric.EventAction.SetPitch, Mathf.Max(max - currentSpeed, 0f), gameObject);
                    previousThrottleState = "ThrottleDown";
                }

                currentSpeed -= Time.deltaTime;

                // Keeps the value just above zero, so the up state later starts from a small
                // positive pitch.
                if (currentSpeed < 0.01f)
                {
                    currentSpeed = 0.010f;
                }


                return currentSpeed;
            case "Off":
                Fabric.EventManager.Instance.PostEvent("ThrottleDown", Fabric.EventAction.StopSound, null, gameObject);
                Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.StopSound, null, gameObject);
                Fabric.EventManager.Instance.PostEvent("ThrottleMax", Fabric.EventAction.StopSound, null, gameObject);
                previousThrottleState = "Nothing";
                atMax = false;
                return 0.0f;

            default:
                return 0.0f;
        }

    }

    bool atMax;

    static Dictionary<string, int> nr;
    
    /// <summary>
    /// True when a scene named "SoundManager" is reported loaded; this does not check that the
    /// singleton exists.
    /// </summary>
    static public bool IsLoaded()
    {
        return UtilsScene.IsSceneLoaded("SoundManager");
    }
}
