/*
 * Tracks the bike body's ground contacts and drives its engine, skid and crash audio plus the skid
 * particle emitters. Collision callbacks fill a dictionary keyed by collider and a parallel list
 * with the same Collision2D objects, and groundCollisions counts distinct colliders. FixedUpdate
 * drops contacts that have drifted away from the body, and Update feeds wheel speed and skid into
 * the audio and particles. EKGameState events switch the component between in-game and left
 * states, and Restart clears all contact state. The same events pause the sound groups.
 */
using UnityEngine;
using System.Collections.Generic;
using Fabric;

public class EKBikeSoundsAndCollisions : MonoBehaviour 
{
	const string skidAudio = "TireSqueal";
	const float maxVelocity = 30f;
	const float maxSkidVelocity = 15f;
	const float minWheelSkid = 1.20f;
	const float skidFadeTime = 0.08f;
	const float collisionOutOfBounds = 1f;

	public ParticleSystem dirtAndGrassEmitter;
	public ParticleSystem[] allSkidParticles;
	public AnimationCurve accelerationCurve;

	public float idleEnginePitch = 0.9f;
	public float maxEnginePitch = 1.3f;

	/// <summary>
	/// Always changed together with collisionList and groundCollisions, so the three describe the
	/// same set of colliders.
	/// </summary>
	public Dictionary< Collider2D, Collision2D> collisions = new Dictionary<Collider2D, Collision2D>();	// Collider as key since it's unique. Is not much slower than a list for sizes below 10 elements
	public List< Collision2D> collisionList = new List<Collision2D>();									// List for the actual collisions

	private EKBike bike;
	private bool inGame = false;
	private float timeSkidding = 0.0f;
	private int groundCollisions = 0;
	private bool engineSoundPlaying = false;

	public bool IsOnGround
	{
		get {
			return groundCollisions > 0;
		}
	}

	/// <summary>
	/// Returns the first stored contact whose first contact point lies behind the body, per
	/// IsBackOfBike, or null when none does. It logs an error when that collider's layer no longer
	/// passes IsGroundedLayer, but still returns it.
	/// </summary>
	public Collision2D IsBackGrounded()
	{
		for ( int i = 0; i < collisionList.Count; ++i)
		{
			if ( IsBackOfBike( collisionList[i]))
			{
				if ( !EKBikeWheel.IsGroundedLayer( collisionList[i].gameObject.layer))
				{
					Debug.LogError( "Collision no longer with ground");
				}
				Debug.DrawLine( collisionList[i].contacts[0].point, collisionList[i].contacts[0].point + collisionList[i].contacts[0].normal);
				return collisionList[i];
			}
		}
			
		return null;
	}

	void Awake()
	{
		// GetComponentsInChildren includes the emitter's own ParticleSystem, so the root and its
		// children switch on and off together.
		allSkidParticles = dirtAndGrassEmitter.gameObject.GetComponentsInChildren<ParticleSystem>();

		// Each subscription here is removed in OnDestroy, so the static events do not keep calling
		// a destroyed component.
		EKGameState.onRestart += Restart;
		EKGameState.onRewind += RestartCheckpoint;
		EKGameState.onQuit += Leave;
		EKGameState.onPause += Pause;
		LevelHarmlessObstacle.onChangeLayer += RemoveHarmlessObstacle;
	}

	void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
		EKGameState.onRewind -= RestartCheckpoint;
		EKGameState.onQuit -= Leave;
		EKGameState.onPause -= Pause;
		LevelHarmlessObstacle.onChangeLayer -= RemoveHarmlessObstacle;
	}

	void OnEnable()
	{
		DisableAllEmiters();
	}

	void OnDisable()
	{
		// Both singletons are checked because this can run during teardown, after the sound
		// objects are gone.
		if (EventManager.Instance != null && UtilsMonoSceneSingleton<SoundMgr>.Instance != null)
		{
			if (engineSoundPlaying)
			{
				EventManager.Instance.PostEvent("Engine", EventAction.StopSound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
				engineSoundPlaying = false;
			}
			
			SoundMgr.StopSoundEffect("Skid", UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
		}
	}
	
	void Start () 
	{
		bike = GetComponentInParent<EKBike>();
	}

	void FixedUpdate()
	{
		UpdateCollision();
	}

	void Update()
	{
		// The dictionary and the list should hold the same entries, so differing counts show that
		// the two have fallen out of step.
		if (collisions.Count != collisionList.Count)
		{
			Debug.Log("Bad");
		}

		UpdateEngineSound();
		UpdateSkidSoundAndVisuals();
	}

	private void UpdateEngineSound()
	{
		// The Play event is posted once per session. Restart clears engineSoundPlaying so that the
		// next Update posts it again on this object.
		if (!engineSoundPlaying && inGame)
		{
			UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject = base.gameObject;
			EventManager.Instance.PostEvent("Engine", EventAction.PlaySound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
			engineSoundPlaying = true;
		}
		
		if (inGame && engineSoundPlaying)
		{
			// The curve maps the absolute wheel speed to a value that is scaled by 1/100 for the
			// "Speed" parameter. A curve output of 50 gives 0.5.
			float strength = accelerationCurve.Evaluate(Mathf.Abs(bike.GetWheelSpeed()))/100.0f;
			EventManager.Instance.SetParameter("Engine", "Speed", strength, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
		}
	}

	private void UpdateSkidSoundAndVisuals()
	{
		if (!inGame || EKGameState.IsPaused())
		{
			return;
		}
		
		float wheelSpeed;
		float velocity = EKGame.Pridevel.Bike.bikeBody.velocity.magnitude;
		EKBikeWheel wheel = bike.wheelEKBikeWheels[0];
		
		// Skid is read only while the first wheel is grounded and the body is slower than 15, or
		// the wheel is idling. Otherwise the skid counts as zero, which lets the fade-out run.
		if ( inGame && wheel.IsOnGround && (velocity < maxSkidVelocity || wheel.idleTorque))
		{
			wheelSpeed = bike.GetWheelSkid();
		}
		else
		{
			wheelSpeed = 0;
		}
		
		// timeSkidding ramps between 0 and skidFadeTime, which is 0.08 s. Emitters switch on when
		// it reaches the top and off when it reaches 0. At a deltaTime of 0.0167 s it takes five
		// frames (0.083 s) to start. This keeps short flickers of skid from toggling the
		// particles.
		if ( Mathf.Abs(wheelSpeed) > minWheelSkid) 
		{
			//sound stuff!
			if (!SoundMgr.IsSoundEffectPlaying("Skid", UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject))
			{
				SoundMgr.PlaySoundEffect("Skid", UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
			}
			
			//particles!
			if ( timeSkidding < skidFadeTime)
			{
				timeSkidding += Time.deltaTime;
				if ( timeSkidding >= skidFadeTime)
				{ //we've just started spewing!
					timeSkidding = skidFadeTime;
					PlayEmitter(true);
				}
			}
		}
		else
		{
			if (timeSkidding > 0)
			{
				timeSkidding -= Time.deltaTime;
				if ( timeSkidding <= 0)
				{
					//we've just stopped spewing!
					PlayEmitter(false);
					timeSkidding = 0f;
				}
			}
			
			// The skid sound stops only once the fade timer has run out, so it lasts as long as
			// the particles do.
			if (timeSkidding <= 0f)
			{
				//sound stuff!
				SoundMgr.StopSoundEffect("Skid", UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
			}
		}
	}
	
	void Restart()
	{
		inGame = true;
		timeSkidding = 0f;
		
		SoundMgr.StopSoundEffect("Skid", UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
		
		// Only the flag is reset here, so UpdateEngineSound posts a fresh Play event. No Stop
		// event is posted.
		if (engineSoundPlaying && this.gameObject != null && this.gameObject.activeSelf == true)
		{
			engineSoundPlaying = false;
		}
		
		DisableAllEmiters();

		// Contact state is cleared all at once so that the dictionary, the list and the counter
		// stay consistent across restarts.
		collisions.Clear();
		collisionList.Clear();
		groundCollisions = 0;
	}

	void RestartCheckpoint()
	{
		Restart();
	}
	
	void Leave()
	{
		inGame = false;
		
		if (engineSoundPlaying)
		{
			EventManager.Instance.PostEvent("Engine", EventAction.StopSound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
			engineSoundPlaying = false;
		}
		
		SoundMgr.StopSoundEffect("Skid", UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
	}

	public void Volume(float newVolume)
	{
		EventManager.Instance.PostEvent("Engine", EventAction.SetVolume, newVolume, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
	}
	
	/// <summary>
	/// Crash volume is the impact speed divided by 5, so a relative speed of 10 gives 2. Only the
	/// speed along the first contact normal counts toward ejection. A glancing hit with normal
	/// component 3 stays below the limit of 5, but a component of 6 stops the engine and ejects the
	/// rider, except on the skycycle.
	/// </summary>
	void OnCollisionEnter2D(Collision2D other)
	{
		if ( !(EKBikeWheel.IsHarmlessLayer( other.gameObject.layer)) &&
		    EKBikeWheel.IsGroundedLayer( other.gameObject.layer))
		{
			SoundMgr.PlayCrash( UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject, other.relativeVelocity.magnitude / 5.0f);

			if (other.contacts != null && bike.vehicleType != EKBike.VehicleType.skycycle)
			{
				float velocity = Mathf.Abs(Vector2.Dot( other.contacts[0].normal, other.relativeVelocity));

				if ( velocity > 5f)
				{
					EventManager.Instance.PostEvent("Engine", EventAction.StopSound, null, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
					EKGame.Pridevel.Man.EjectPridevel( "bike_hit_velocity", velocity.ToString(), false);
				}
			}
			// Forwarded so the first contact is registered in the same step it happens.
			OnCollisionStay2D( other);
		}
	}

	/// <summary>
	/// Harmless obstacles are excluded even though the ground mask includes their layer. When a
	/// collider is already stored, its old Collision2D is taken out of the list and the new one is
	/// appended, so the counter only rises for new colliders.
	/// </summary>
	void OnCollisionStay2D(Collision2D other)
	{
		if ( !(EKBikeWheel.IsHarmlessLayer( other.gameObject.layer)) &&
		    EKBikeWheel.IsGroundedLayer( other.gameObject.layer))
		{
			if ( !collisions.ContainsKey( other.collider))
			{
				collisions.Add( other.collider, other);
				collisionList.Add( other);
				++groundCollisions;
			}
			else
			{
				collisionList.Remove( collisions[ other.collider]);
				collisions[ other.collider] = other;
				collisionList.Add( other);
			}
		}
	}
	
	bool IsBackOfBike( Collision2D other)
	{
		// The contact point, not a normal, is converted into this transform's local space. A local
		// x below -0.2 counts as the back of the bike.
		Vector2 localHitNormal = base.transform.InverseTransformPoint( other.contacts[0].point);
		return (localHitNormal.x < -0.2f);
	}
	
	void OnCollisionExit2D(Collision2D other)
	{
		// Any collider that leaves is removed, whatever its layer. RemoveCollision ignores
		// colliders it does not hold.
		RemoveHarmlessObstacle( other.collider);
	}
	
	private void PlayEmitter( bool enableEmitters)
	{
		for ( int i = 0; i < allSkidParticles.Length; ++i)
		{ 
			if (allSkidParticles[i])
			{
				allSkidParticles[i].enableEmission = enableEmitters;
			}
		}
	}
	
	private void DisableAllEmiters()
	{
		PlayEmitter( false);
	}
	
	void Pause( bool pause)
	{
		if (pause)
		{
			// Pausing mutes these two sound groups to 0 and unpausing sets them back to 1. Other
			// volume levels are not kept.
			EventManager.Instance.PostEvent("SFXSubGroup1", EventAction.SetVolume, 0f, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
			EventManager.Instance.PostEvent("Music", EventAction.SetVolume, 0f, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
		}
		else
		{
			EventManager.Instance.PostEvent("SFXSubGroup1", EventAction.SetVolume, 1f, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
			EventManager.Instance.PostEvent("Music", EventAction.SetVolume, 1f, UtilsMonoSceneSingleton<SoundMgr>.Instance.bikeSoundGameObject);
		}
	}
	
	void RemoveHarmlessObstacle( Collider2D other)
	{
		// Removes the collider whatever its current layer, since it may have changed layer after
		// it was added.
		RemoveCollision( other);
	}

	void RemoveCollision( Collider2D other)
	{
		// The counter is decremented only for a stored collider, so it cannot drop below the
		// number of entries.
		if ( collisions.ContainsKey( other))
		{
			collisionList.Remove( collisions[ other]);
			collisions.Remove( other);
			--groundCollisions;
		}
	}

	void UpdateCollision()
	{
		// The method returns right after one removal, because changing the dictionary while
		// iterating over it would throw. At most one stale contact is dropped per physics step.
		foreach( KeyValuePair<Collider2D, Collision2D> entry in collisions)
		{
			Collision2D collision = entry.Value;

			if ( !IsCollisionStillValid( collision))
			{
				RemoveCollision( collision.collider);
				return;
			}
		}
	}

	private bool IsCollisionStillValid( Collision2D coll)
	{
		// The threshold compares squared distances, so any contact point more than 1 unit from the
		// rigidbody position invalidates the whole collision. A point offset by (0.8, 0.8) gives
		// 1.28, which is invalid.
		for (int j = 0; j < coll.contacts.Length; j++)
		{
			Rigidbody2D rigidBody = GetComponent<Rigidbody2D> ();
			float sqrMagnitude = (coll.contacts[j].point - rigidBody.position).sqrMagnitude;

			if (sqrMagnitude > collisionOutOfBounds)
			{
				return false;
			}
		}
		return true;
	}
}
