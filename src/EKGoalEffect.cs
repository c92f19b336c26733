// Plays the notification when a "progress challange" is hit.
using UnityEngine;

/// <summary>
/// Shows a goal badge animation and a short smoke burst each time a challenge makes progress.
/// </summary>
public class EKGoalEffect : MonoBehaviour
{
	/// <summary>
	/// The time for the FEPridevelHUD badge animation before the emitter goes back to the engine
	/// emitter.
	/// </summary>
	const float goalEmitterTime = 1.5f; // Long enough to cover the time it takes to 
									   // animate the FEPridevelHUD badge and then revert back to "engine" emitter.	
	public GameObject effectsPrefab;
	public ParticleSystem goalParticles;	// Smoke emitter in ingame pridevel.
	
    Animator[] effects;
	
	int nextEffect;
	
	EKMan ekMan;
	
	float remainingEmitterTime;

	void Awake()
	{
		ekMan = GetComponentInParent<EKMan>();
		
		// Subscribed in Awake and removed in OnDestroy, so a disabled object still receives these
		// events.
		EKGameState.onRestart 			+= Restart;
		ChallengeBase.onChallengeProgress 	+= ChallangeProgress;
		ChallengeBase.onChallengeCompleted 	+= ChallangeProgress;
	}
	
	void OnEnable()
	{
		StopEmitter( goalParticles );
	}
	
	void OnDestroy()
	{
		EKGameState.onRestart 	-= Restart;
		ChallengeBase.onChallengeProgress 	-= ChallangeProgress;
		ChallengeBase.onChallengeCompleted 	-= ChallangeProgress;
	}
	
	void Update()
	{
		if ( remainingEmitterTime > 0 ) 
		{
			// The emitter stops once the countdown set in PlayEmitter has run out.
			remainingEmitterTime -= Time.deltaTime;
			if ( remainingEmitterTime <= 0 )
			{
				StopEmitter( goalParticles );
				
				remainingEmitterTime = 0;
			}
		}
	}
	
	void Restart()
	{
		// The pridevel in this menu goal effect concerns, must be inGameBike in order to show the progress in the FEPridevelHUD.
		if ( !ekMan.IsInGameBike )
			return;
		
		// All non target effects are off.
		StopEmitter( goalParticles );

		// The pool is created on the first restart; ChallangeProgress indexes effects, so a
		// restart must have happened before any progress.
		if ( effects == null )
		{
			CreateEffects();
		}
		
		// Every pooled effect is re-parented and hidden, and the rotation starts again from the
		// first.
		nextEffect = 0;
		for ( int i = 0; i < effects.Length; i++ )
		{
			effects[ i ].transform.parent = transform;
			effects[ i ].transform.localPosition = Vector3.zero;
		
			effects[ i ].gameObject.SetActive( false );
		}
	}
	
	void CreateEffects()
	{
		if ( effects != null )
		{
			return;
		}
		
		// Five effects.
		effects = new Animator[ 5 ];
		for ( int i = 0; i < effects.Length; i++ )
		{
			GameObject obj = Instantiate( effectsPrefab ) as GameObject;
			
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			
			effects[ i ] = obj.GetComponent<Animator>();
		}
	}
	
	void ChallangeProgress( bool showEffect )
	{
        if( !ekMan.IsInGameBike || !showEffect )
            return;
		// Prepare the effect , only when is progressed.
		effects[ nextEffect ].gameObject.SetActive( true );
		effects[ nextEffect ].SetTrigger( "Collected" );
		
		nextEffect++;
		if ( nextEffect >= effects.Length )
		{
			nextEffect = 0;
		}
		
		PlayEmitter( goalParticles );
	}
	
	void PlayEmitter( ParticleSystem emitter )
	{
		if ( emitter && !emitter.isPlaying )
		{
            emitter.enableEmission = true;
			emitter.Play( true );
		}
		Debug.Log( "Emmitter playing......" );
		if (!SoundMgr.lastJumpAudioFlag ) SoundMgr.PlayStinger( "GoalProgression", true );

		// Every progress resets the full timer, so quick progress keeps the smoke running.
		remainingEmitterTime = goalEmitterTime;
	}
	
	void StopEmitter( ParticleSystem emitter )
	{
		if ( emitter && emitter.isPlaying )
		{
			emitter.Stop( true );
            emitter.enableEmission = false;
		}
		
		remainingEmitterTime = 0;
	}
}
