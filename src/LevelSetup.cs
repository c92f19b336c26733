/*
 * Sets up a level. It gathers the LevelStart markers sorted by x, sets the camera background and
 * start animation, and drives the speed and rotation tutorials. It also keeps a static list of
 * pickups sorted by x. That list receives the restart, checkpoint and rewind events and answers
 * the search for the highest reachable target ahead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(UtilsDestroyOnLevelChange))]
public class LevelSetup : LevelBase
{
	public GameObject ixroTroPrefab;
	public Color backgroundColour;
	public Color shadowColour = new Color(0.3046875f, 0.63671875f, 0.83984375f, 1.0f);
	public AnimationClip levelStartAnim;

	[HideInInspector]
	public List<LevelStart> starts;
	public int curStart;

	// Level scoring & In-game pickups
	private static List<LevelCameraMarker> levelPickups = new List<LevelCameraMarker>();

	
	public Color ShadowColour
	{
		get
		{
			// A loaded level background takes priority over this level's own colour.
			if (LevelMgr.levelBackground != null)
				return LevelMgr.levelBackground.shadowColour;
			else
				return shadowColour;
		}
	}

	private EKTutorial tutorial;
	private bool playedRotationTutorial;

	private LevelCameraFlashTrigger flashTrigger;

	public override string GetPath()
	{
		return "Assets/Resources/Levels/" + levelName;
	}

	public Vector3 RestartPosition
	{
		get
		{
			// If the scene has no LevelStart, this indexer throws.
			return starts[curStart].transform.position;
		}
	}

	public Quaternion RestartRotation
	{
		get
		{
			return starts[curStart].transform.rotation;
		}
	}

	void Awake()
	{
		curStart = 0;
		starts = new List<LevelStart>(GameObject.FindObjectsOfType<LevelStart>());

		// Sorting by x-position means that the list of starts is ordered properly across the level, no matter if its traversed manually or by stuntpainter.
		starts.Sort( (LevelStart o1, LevelStart o2) => { return o1.transform.position.x.CompareTo(o2.transform.position.x); } );
		tutorial = GetComponent<EKTutorial>();
		flashTrigger = GetComponentInChildren<LevelCameraFlashTrigger>();
	}

	void OnEnable()
	{
		EKGameState.onRestart += ResetAllPickups;
		EKGameState.onStartRun += StartRun;
		EKGameState.onRewind += RestartCheckpoint;
		LevelMarker.checkpointReached += ChekpointReached;
	}

	void OnDisable()
	{
		EKGameState.onRestart -= ResetAllPickups;
		EKGameState.onStartRun -= StartRun;
		EKGameState.onRewind -= RestartCheckpoint;
		LevelMarker.checkpointReached -= ChekpointReached;
	}

	void Start()
	{
	}

	IEnumerator LoadLevel()
	{
		// Scene registration and editor play start only after the additive load has finished.
		yield return Application.LoadLevelAdditiveAsync( "GameData" );
		Renrivan.MultisceneLoadManager.AddLoadedScene( "GameData" );
		StartCoroutine( LevelMgr.PlayLevelDirectlyFromEditor() ); 
	}

	public void SetupCamera()
	{
		Camera gameCamera = EKGame.LevelCamera;
		// set up the game camera's colour to the background.
		if (LevelMgr.levelBackground != null)
		{
			gameCamera.backgroundColor = LevelMgr.levelBackground.backgroundColour;
		}
		else
		{
			gameCamera.backgroundColor = backgroundColour;
		}

		SetupCameraAnim(gameCamera);

		// Start the camera for play
		EKFollowMan follow = gameCamera.GetComponent<EKFollowMan>();
		follow.Startup();
		if (tutorial != null)
		{
			tutorial.LevelSetup();
		}
	}

	public void SetupCameraAnim(Camera gameCamera)
	{
		if (gameCamera == null)
			return;
		// Only the first Animation is kept, and its clip is cleared. It is destroyed when there is
		// no levelStartAnim, and one is added when none exists but a clip is set.
		Animation[] anims = gameCamera.gameObject.GetComponents<Animation>();
		for (int i = 1; i < anims.Length; i++)
		{
			Destroy(anims[i]);
		}
		Animation anim = null;
		if (anims.Length > 0)
		{
			anim = anims[0];
		}
		if (anim != null)
		{
			anim.RemoveClip(anim.clip);
			anim.clip = null;
			if (levelStartAnim == null)
			{
				Destroy(anim);
			}
		}
		else if (levelStartAnim != null)
		{
			anim = gameCamera.gameObject.AddComponent<Animation>();
		}
		if (levelStartAnim != null && anim != null)
		{
			anim.AddClip(levelStartAnim, levelStartAnim.name);
			anim.clip = levelStartAnim;
			// The clip is only registered here and does not play until asked.
			anim.playAutomatically = false;
		}
	}

	private void ResetAllPickups()
	{
		for (int i = 0; i < levelPickups.Count; i++)
		{
			levelPickups[i].Reset();
		}
		// A restart also clears the rotation tutorial flag.
		playedRotationTutorial = false;
	}

	private void ChekpointReached()
	{
		for (int i = 0; i < levelPickups.Count; i++)
		{
			levelPickups[i].ChekpointReached();
		}
	}

	private void RestartCheckpoint()
	{
		for (int i = 0; i < levelPickups.Count; i++)
		{
			levelPickups[i].RestartCheckpoint();
		}
	}

	void StartRun(Vector2 startPos)
	{
		if (tutorial != null && !tutorial.ShownTutorial && !EKTutorial.SpeedTutorialWatched && tutorial.CanWatchTutorial())
		{
			tutorial.PlaySpeedTutorial();
		}
	}

	public bool StartRotationTutorial()
	{
		if (tutorial != null && !tutorial.ShownTutorial && !EKTutorial.RotationTutorialWatched && EKGame.Pridevel.Man.OnBike && tutorial.CanWatchTutorial())
		{
			// Uses the same conditions as WillShowTutorial, but also plays the tutorial and
			// records that it was played.
			tutorial.PlayRotationTutorial();
			playedRotationTutorial = true;
			return true;
		}
		return false;
	}

	public bool WillShowTutorial()
	{
		if (tutorial != null && !tutorial.ShownTutorial && !EKTutorial.RotationTutorialWatched && EKGame.Pridevel.Man.OnBike && tutorial.CanWatchTutorial())
		{
			return true;
		}
		return false;
	}

	public static void AddPickup(LevelCameraMarker pickup)
	{
		if (!levelPickups.Contains(pickup))
		{
			// Inserts before the first pickup with a larger x, so ties go after existing ones. For
			// example, with x values 1, 4 and 9, a pickup at 5 lands at index 2.
			for (int i = 0; i < levelPickups.Count; i++)
			{
				if (pickup.transform.position.x < levelPickups[i].transform.position.x)
				{
					levelPickups.Insert(i, pickup);
					return;
				}
			}

			levelPickups.Add(pickup);
		}
	}

	public static int GetNumLevelPickups()
	{
		return levelPickups.Count;
	}

	public static void RemovePickup(LevelCameraMarker pickup)
	{
		if (levelPickups.Contains(pickup))
		{
			levelPickups.Remove(pickup);
		}
	}

	public static bool GetHighestTargetInRange(Vector2 currentPosition, float range, out Vector2 nextPickupPos)
	{
		bool success = false;
		nextPickupPos = Vector2.zero;

		for (int i = 0; i < levelPickups.Count; i++)
		{
			Vector2 pickupPos = levelPickups[i].GetDefaultPosition();

			// Because the list is sorted, pickups behind are skipped and the loop stops at the
			// first one beyond the range. Among active pickups in the range, it keeps the highest
			// one below currentPosition.y + 12. Since the best starts at zero, only pickups with y
			// above 0 can win. For example, from (10, 2) with range 8, a pickup at (12, 5) wins
			// over one at (15, 3), and one at x 20 ends the search.
			if (pickupPos.x < currentPosition.x)
			{
				continue;
			}
			else if (pickupPos.x > currentPosition.x + range)
			{
				return success;
			}

			if (levelPickups[i].IsActive() && pickupPos.y > nextPickupPos.y && pickupPos.y < currentPosition.y + 12.0f)
			{
				nextPickupPos = pickupPos;
				success = true;
			}
		}

		return success;
	}

	public bool PlayedRotationTutorial()
	{
		// Without a tutorial component this is false, whatever the flag says.
		if (tutorial == null)
			return false;

		return playedRotationTutorial;
	}

	public bool TutorialControllingTime()
	{
		if (tutorial != null && tutorial.IsControllingTime())
		{
			return true;
		}
		return false;
	}

	public Vector2 GetFlashTriggerPos()
	{
		if (flashTrigger != null)
		{
			return flashTrigger.transform.position;
		}
		// Zero is returned when no flash trigger child was found in Awake.
		return Vector2.zero;
	}
}
