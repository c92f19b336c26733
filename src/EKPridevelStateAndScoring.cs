/*
 * Tracks one rider's bike run on every physics step and turns it into scoring events and lifetime
 * stats. Handlers subscribed in OnEnable drive the run's phases: Reset clears state, RunStarted
 * switches on the per-step checks, StartJumpReached and EndMarkerReached arm the velocity and
 * landing logic, and CheckpointReached and RestartCheckpoint save and restore the per-run fields.
 * FixedUpdate reads both wheels' ground contact and passes it to the height, speed, jump/rotation
 * and wheelie updaters. It then stores that contact in wheelsGrounded, so the next step can detect
 * take-offs and landings. Results leave through the static actions and through static properties
 * persisted with TDPlayerPrefs.
 */
using UnityEngine;
using UtilsExtensions;
using System.Collections.Generic;
using System.Linq;

public class EKPridevelStateAndScoring : MonoBehaviour
{
	/// <summary>
	/// max means no spin direction has been seen yet; take-off, landing and Reset all set it, so
	/// the first nonzero angular velocity in the air counts as a change of direction.
	/// </summary>
	public enum RotationType
	{
		forward = 0,
		backward = 1,
		max = 2
	}
	
	/// <summary>
	/// Every distance, height and fall stat is multiplied by this factor before it is stored or
	/// reported.
	/// </summary>
	const float toFeet = 3.28084f;
	/// <summary>
	/// Once the main jump has started, a step whose horizontal velocity drops below 55% of the
	/// previous step's ejects the rider; e.g. a previous x of 20 ejects on anything below 11.
	/// </summary>
	const float maxSuddenReductionAsRatio = 0.55f;
	/// <summary>
	/// Air time must reach this before onUpdateAirTime fires; the first call then reports the whole
	/// elapsed time at once.
	/// </summary>
	const float minAirTime = 0.7f;
	/// <summary>
	/// Length in seconds of the post-rewind ramp that takes timeScale from 0 back to 1.
	/// </summary>
	const float checkpointCountInTime = 0.5f;
	/// <summary>
	/// Only wheelie time beyond this counts; a 1.0 s wheelie credits 0.6 s.
	/// </summary>
	const float minWheelieTime = 0.4f;
	/// <summary>
	/// Used together with -90 to spot the body angle wrapping across ±180 between two steps.
	/// </summary>
	const float minRotation = 90f;
	
	static public System.Action onAccelerationStarted;
	static public System.Action<int> onPointsScored;
	static public System.Action<float, int> onUpdateWheelie;
	static public System.Action<float, int> onWheelieCompleted;
	static public System.Action<float, int> onUpdateAirTime;
	/// <summary>
	/// Landed invokes it with the air time, the run's top height in feet and the selected bike id.
	/// </summary>
	static public System.Action<float, float, int> onJumpCompleted;	//float is amount of time in air, int is the selected bike id
	static public System.Action<float> onRotationCompleted;
	static public System.Action<float> newTopHeightReached;
	static public System.Action<float> newTopSpeedReached;
	static public System.Action<RotationType> onFullRotation;
	static public System.Action<float> runTopSpeed; //topSpeed in run
	static public System.Action<float> onUpdateFireDistance; //fireDistance travelled since last frame
	static public System.Action<Vector2> onTrampolineTakeOff;
	static public System.Action<Vector2> onUpdateTrampolineHeight;


	EKMan rider;
	float timeInAir;
	float timeInWheelie;
	float timeFrontWheelAirborne = 0f;	//how long ago did the front wheel land after jump
	float timeBackWheelAirborne = 0f;	//how long ago did the back wheel land after jump
	
	bool inRun;
	float lastAngle;
	float totalRotation;
	float topHeight;
	float currentAirHeightReached;
	float topSpeed;
	/// <summary>
	/// Value of totalRotation when the last flip was counted; 0 means no flip yet in this spin.
	/// </summary>
	float lastCompleteRotation;

	Vector2 runStartPos;
	Vector2 runEndPos;
	bool acccelerationStarted = false;
	bool waitForBothWheelsGrounded = false;
	bool waitingForGrounded = false;    
	bool mainJumpStarted = false;
	bool endRampReached = false;
	bool endOfEndRampReached = false;
	float timeStuck = 0f;
	bool gotStuck = false;
	
	/// <summary>
	/// Ground contact from the previous step, with index 0 for the front wheel and 1 for the rear.
	/// Reset sets both to true, so starting airborne reads as a take-off.
	/// </summary>
	bool[] wheelsGrounded = new bool[2];
	RotationType currentRotationType = RotationType.max;
	float timeAcceleratorLifted;
	/// <summary>
	/// Counts flips across the whole run, because landing does not clear it; only Reset and a
	/// rewind change it.
	/// </summary>
	int numFlips = 0;

	Vector2 lastCrashedUpdate;
	float crashedDistance = 0;	//stores the distance the ragdoll has travelled since the crash
	float jumpDistance = 0f;
	Vector2 startJumpPosition;

	Vector2 lastWheelieUpdate;
	float wheelieDistance = 0;

	Vector2 lastVelocity = Vector2.zero;
	
	int fireCount = 0;
	Vector2 lastFireUpdate;

	/// <summary>
	/// Seconds left of the post-rewind slow start; 0 means the ramp is inactive.
	/// </summary>
	float checkpointCountIn = 0;

	/// <summary>
	/// Recomputed only on grounded steps, so during a jump it keeps the value from the last
	/// grounded step and gates the trampoline height updates.
	/// </summary>
	bool trampolineTakeOff;
	Vector2 endMarkerPosition;
	Vector2 endRampPosition;

	/// <summary>
	/// The setter writes only on true, so assigning false has no effect and the flag stays set once
	/// met.
	/// </summary>
	static public bool InvincibilityConditionsMet { get { return TDPlayerPrefs.GetInt("InvincibilityConditionsMet") == 1; } set { if(value) TDPlayerPrefs.SetInt("InvincibilityConditionsMet", 1); } }

	#region Current-Run Stats
	bool jumpCounted;

	/// <summary>
	/// Snapshot of the per-run fields for rewinding. Fields left out, such as topHeight, topSpeed,
	/// the stored positions, fireCount and the acceleration flag, keep their current values across
	/// a rewind.
	/// </summary>
	struct CheckpointStats
	{
		public float timeInAir;
		public bool jumpCounted;
		public float timeInWheelie;
		public float wheelieDistance;
		public float totalRotation;
		public float lastCompleteRotation;
		public bool wheelsGrounded0;
		public bool wheelsGrounded1;
		public bool waitingForGrounded;
		public bool waitForBothWheelsGrounded;
		public int numFlips;
		public RotationType currentRotationType;
		public bool mainJumpStarted;
		public bool endRampReached;
		public bool endOfEndRampReached;
		public float currentAirHeightReached;
		public Vector2 lastVelocity;
		public float timeStuck;
		public bool gotStuck;
		public bool trampolineTakeOff;
	}
	CheckpointStats checkpointStats = new CheckpointStats();
	#endregion

	#region Global Stats
	static public int ForwardFlips { get { return TDPlayerPrefs.GetInt("StatForwardFlips"); } set { TDPlayerPrefs.SetInt("StatForwardFlips", value); } }
	static public int BackwardFlips { get { return TDPlayerPrefs.GetInt("StatBackwardFlips"); } set { TDPlayerPrefs.SetInt("StatBackwardFlips", value); } }
	/// <summary>
	/// Setters of the Most, Longest, Greatest and Biggest stats store only values above the current
	/// one, so those records never go down. The Total and flip-count setters overwrite, which is
	/// why callers use +=.
	/// </summary>
	static public int MostFlipsInOneSuccessfulJump { get { return TDPlayerPrefs.GetInt("StatMostFlipsInOneSuccessfulJump"); } set { if(value > MostFlipsInOneSuccessfulJump) TDPlayerPrefs.SetInt("StatMostFlipsInOneSuccessfulJump", value); } }

	static public float TotalCrashedDistance { get { return TDPlayerPrefs.GetFloat("StatTotalCrashedDistance"); } set { TDPlayerPrefs.SetFloat("StatTotalCrashedDistance", value); } }
	static public float LongestCrashedDistance { get { return TDPlayerPrefs.GetFloat("StatLongestCrashedDistance"); } set { if(value > LongestCrashedDistance) TDPlayerPrefs.SetFloat("StatLongestCrashedDistance", value); } }

	static public float LongestSuccessfulJump { get { return TDPlayerPrefs.GetFloat("StatLongestSuccessfulJump"); } set { if(value > LongestSuccessfulJump) TDPlayerPrefs.SetFloat("StatLongestSuccessfulJump", value); } }
	static public float TotalDistanceJumped { get { return TDPlayerPrefs.GetFloat("StatTotalDistanceJumped"); } set { TDPlayerPrefs.SetFloat("StatTotalDistanceJumped", value); } }

	static public float LongestSuccessfulWheelie { get { return TDPlayerPrefs.GetFloat("StatLongestSuccessfulWheelie"); } set { if(value > LongestSuccessfulWheelie) TDPlayerPrefs.SetFloat("StatLongestSuccessfulWheelie", value); } }
	static public float TotalWheelieDistance { get { return TDPlayerPrefs.GetFloat("StatTotalWheelieDistance"); } set { TDPlayerPrefs.SetFloat("StatTotalWheelieDistance", value); } }
	static public float TotalWheelieTime { get { return TDPlayerPrefs.GetFloat("StatTotalWheelieTime"); } set { TDPlayerPrefs.SetFloat("StatTotalWheelieTime", value); } }

	static public float LongestAirTime { get { return TDPlayerPrefs.GetFloat("StatLongestAirTime"); } set { if(value > LongestAirTime) TDPlayerPrefs.SetFloat("StatLongestAirTime", value); } }
	static public float TotalAirTime { get { return TDPlayerPrefs.GetFloat("StatTotalAirTime"); } set { TDPlayerPrefs.SetFloat("StatTotalAirTime", value); } }

	static public float GreatestHeightReached { get { return TDPlayerPrefs.GetFloat("StatGreatestHeightReached"); } set { if(value > GreatestHeightReached) TDPlayerPrefs.SetFloat("StatGreatestHeightReached", value); } }
	static public float BiggestFallSurvived { get { return TDPlayerPrefs.GetFloat("StatBiggestFallSurvived"); } set { if(value > BiggestFallSurvived) TDPlayerPrefs.SetFloat("StatBiggestFallSurvived", value); } }
	#endregion

	/// <summary>
	/// Must subscribe the same handlers that OnDisable removes, or a disabled component would keep
	/// receiving events.
	/// </summary>
	private void OnEnable()
	{
		EKGameState.onRestart += Reset;
		EKGameState.onStartRun += RunStarted;
		EKGameState.onStartJumpReached += StartJumpReached;
		EKGameState.onEndJumpReached += EndMarkerReached;
		LevelMarker.endRampReached += EndOfRampReached;
		EKGameState.onBikeOffScreen += EndRunBikeOffScreen;
		EKGameState.onCrash += Crash;
		EKMan.onUpdateRagdollDistance += UpdateRagdollDistance;
		EKFlames.onStartFire += StartFire;
		EKFlames.onStopFire += StopFire;
		LevelMarker.checkpointReached += CheckpointReached;
		EKGameState.onRewind += RestartCheckpoint;
	}

	private void OnDisable()
	{
		EKGameState.onRestart -= Reset;
		EKGameState.onStartRun -= RunStarted;
		EKGameState.onStartJumpReached -= StartJumpReached;
		EKGameState.onEndJumpReached -= EndMarkerReached;
		LevelMarker.endRampReached -= EndOfRampReached;
		EKGameState.onBikeOffScreen -= EndRunBikeOffScreen;
		EKGameState.onCrash -= Crash;
		EKMan.onUpdateRagdollDistance -= UpdateRagdollDistance;
		EKFlames.onStartFire -= StartFire;
		EKFlames.onStopFire -= StopFire;
		LevelMarker.checkpointReached -= CheckpointReached;
		EKGameState.onRewind -= RestartCheckpoint;
	}

	/// <summary>
	/// Returns true when the control acting as the accelerator is held: gas normally, or brake when
	/// the HUD controls are inverted.
	/// </summary>
	bool AccRotateCCWHeld()
	{
		if ((EKControl.GasHeld && !FEHUD.InvertHUDControls) || (EKControl.BrakeHeld && FEHUD.InvertHUDControls))
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Order matters here: the jump and wheelie updaters compare the current contact with
	/// wheelsGrounded from the previous step, so wheelsGrounded is written only after they run.
	/// </summary>
	void FixedUpdate()
	{
		//If the player has just rewound, we want to temporarily ease them back into the action.
		if(!EKGameState.IsPaused() && checkpointCountIn > 0f)
		{
			checkpointCountIn = Mathf.Max(checkpointCountIn - Time.fixedDeltaTime, 0);
			// With the 0.5 s count-in, 0.125 s elapsed leaves 0.375, giving timeScale 1 - 0.75 =
			// 0.25. Reaching 0 gives 1, and the branch then stops running.
			Time.timeScale = Mathf.Lerp(0, 1, 1f - (checkpointCountIn / checkpointCountInTime));
		}
		
		
		if(inRun && rider.OnBike && rider.GetBike() != null)
		{
			//Have they started the bike accelerating yet?
			if(!acccelerationStarted)
			{
				// The first step with nonzero engine acceleration starts the HUD timer, fires
				// onAccelerationStarted and logs the stage start; Reset clears the flag, so this
				// happens once per run.
				if(rider.GetBike().currentEngineAcceleration != 0f)
				{
					FEHUD.Instance.StartTimer();
					acccelerationStarted = true;
					if(onAccelerationStarted != null)
					{
						onAccelerationStarted();
					}

					//Log starting the stage
					MetricsStart();
				}
			}
			else if(!AccRotateCCWHeld())
			{
				// Inside FixedUpdate Unity's Time.deltaTime equals the fixed step. Lifted time is
				// counted only after acceleration has started.
				timeAcceleratorLifted += Time.deltaTime;
			}
				
			//Check wheel colliders - getting free rotation for the wheels from rigidbody.angularVelocity not working, using a flag to determine if wheel is on the ground
			bool frontwheelGrounded = rider.GetBike().IsOnGround(WheelPos.Fore);
			bool backwheelGrounded = rider.GetBike().IsOnGround(WheelPos.Rear);


			FEHUD.Instance.UpdateHUDControls(frontwheelGrounded || backwheelGrounded);
			UpdateHeight(frontwheelGrounded, backwheelGrounded);
			UpdateSpeed();
			
			UpdateJumpAndRotation(frontwheelGrounded, backwheelGrounded, rider.GetBike().bikeBody.transform);
			UpdateWheelie(frontwheelGrounded, backwheelGrounded);			
			
			// Saved after the updaters so that, during this step, they still saw the previous
			// step's contact.
			wheelsGrounded[0] = frontwheelGrounded;
			wheelsGrounded[1] = backwheelGrounded;
			
			// Both flags are raised by EndMarkerReached and cleared by a landing, a crash or
			// Reset.
			if(waitingForGrounded || waitForBothWheelsGrounded) 
			{
				UpdateEndOfRun(frontwheelGrounded, backwheelGrounded);
			}			
			
			// The sudden-stop check runs only between the start-jump event and the end-of-end-ramp
			// event.
			if(mainJumpStarted && !endOfEndRampReached)
			{
				CheckJumpVelocitySafe();
			}

			if(fireCount > 0)
			{
				// Feet moved since the last step while at least one flame is active; StartFire
				// sets the baseline when the first flame starts.
				float toAdd = (CurrentPosition() - lastFireUpdate).magnitude;                
                toAdd *= toFeet;
				lastFireUpdate = CurrentPosition();
				
				if(onUpdateFireDistance != null)
				{
					onUpdateFireDistance(toAdd);
				}
			}
			
			//Test for bike getting stuck after the end of the jump
			if(endRampReached && !endOfEndRampReached)
			{
				// Between the end marker and the end of the end ramp, an almost motionless bike
				// with a wheel off the ground ends the run after 1 s of continuous stuck steps.
				// Any step that is not stuck resets the timer.
				if(IsBikeStuck(frontwheelGrounded, backwheelGrounded))
				{
					timeStuck += Time.deltaTime;
					if(timeStuck >= 1f)
					{
						Debug.Log("Bike Stuck for " + timeStuck.ToString() + " seconds, velocity = " + rider.GetBike().GetVelocity().magnitude + " frontwheelGrounded = " + frontwheelGrounded + " backwheelGrounded = " + backwheelGrounded);
						
						FEHUD.Instance.EndRunStuck();
						gotStuck = true;
					}
				}
				else if(timeStuck > 0f)
				{
					timeStuck = 0f;
				}
			}
		}
	}

	/// <summary>
	/// Increments the level's StartCount before logging, so count_start includes this attempt. The
	/// first event is sent while the dictionary holds only bike_used; the second adds the counters.
	/// </summary>
	private void MetricsStart()
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>();

		LevelDef levelDef = LevelMgr.CurrentLevel;
		levelDef.StartCount++;		

		//Work out target trophy that they are currently aiming for
		LevelDef.Trophies target = levelDef.BestTrophy;
		if(target == LevelDef.Trophies.Gold)
		{
			target = LevelDef.Trophies.None; //bad indicator
		}
		else
		{
			// Assumes the trophy enum lists tiers in ascending order, so +1 gives the next tier
			// above the best one held; Gold has none above it and maps to None.
			target = target + 1;
		}

		//Log the short bike name
		eventData.Add("bike_used", EKBikeMgr.GetBikeByID(EKBikeMgr.UsedBikeID).name);
		RenrivanMetrics.LogEvent("bike_used", eventData);

		eventData.Add("target_trophy", target.ToString());		
		eventData.Add("count_crash", levelDef.CrashCount);
		eventData.Add("count_success", levelDef.SuccessCount);
		eventData.Add("count_start", levelDef.StartCount);
		eventData.Add("count_quit", levelDef.QuitCount);		
		
		RenrivanMetrics.LogEvent("stage_started_" + levelDef.metricsID, eventData);
	}
	
	Vector2 CurrentPosition()
	{
		return rider.GetBike().bikeBody.transform.position.vector2();
	}	
	
	/// <summary>
	/// Skipped during the tutorial, and lastVelocity is not updated there. A previous x of 10 and a
	/// current x of 5 (below 5.5) ejects the rider and hands the rider the previous velocity.
	/// Previous speeds of 5 or less, or backward speeds, never trigger it.
	/// </summary>
	void CheckJumpVelocitySafe()
	{
		if(EKTutorial.IsInTutorial)
		{
			return;
		}

		if(lastVelocity.x > 5f)
		{
			if(rider.GetBike().bikeBody.velocity.x < lastVelocity.x * maxSuddenReductionAsRatio)
			{
				Debug.Log("JDX lastVelocity = " + lastVelocity + ", currentVelocity = " + rider.GetBike().bikeBody.velocity);
				rider.EjectPridevel("sudden_stop");
				rider.ApplyVelocity(lastVelocity);
			}
		}
		lastVelocity = rider.GetBike().bikeBody.velocity;
	}
	
	/// <summary>
	/// A wheel counts as down while its airborne timer is at most 0.1 s, that is, it touched the
	/// ground within the last 0.1 s. Both timers restart from 0 on each grounded step.
	/// </summary>
	void UpdateEndOfRun(bool frontwheelGrounded, bool backwheelGrounded)
	{		
		if(frontwheelGrounded)
		{
			timeFrontWheelAirborne = 0f;
		}
		else
		{
			timeFrontWheelAirborne += Time.deltaTime;
		}
		
		if(backwheelGrounded)
		{
			timeBackWheelAirborne = 0f;
		}
		else
		{
			timeBackWheelAirborne += Time.deltaTime;
		}
		
		//End run after one of the wheels has been off the ground for ? seconds - gives the player a safety margin
		if(waitingForGrounded && (timeFrontWheelAirborne <= 0.1f || timeBackWheelAirborne <= 0.1f))
		{
			// Ejection is checked first: after the end-of-end-ramp event, a wheel touching down
			// beyond the end ramp's x ejects a non-invincible rider. Otherwise the landing
			// succeeds once the rear wheel is higher than the marker's y plus 0.2.
			bool ejected = false;
			if(endOfEndRampReached)
			{
				if(timeFrontWheelAirborne <= 0.1f && HasWheelLandedAfterRamp(WheelPos.Fore) || 
					timeBackWheelAirborne <= 0.1f && HasWheelLandedAfterRamp(WheelPos.Rear))
				{
					// An invincible rider is not ejected and falls through to the success check.
					if(!EKGame.Pridevel.Man.IsInvincible)
					{
						rider.EjectPridevel("overshot_ramp");
						waitingForGrounded = false;
						ejected = true;
					}
				}
			}

			if(!ejected && HasRearWheelPassedMarker())
			{
				Vector2 currentPos = CurrentPosition();
				// The jump length is the straight-line distance from the last take-off position to
				// the current position, in feet. It feeds the total and both the global and
				// per-bike records.
				float toAdd = (currentPos - startJumpPosition).magnitude;            
				toAdd *= toFeet;
				TotalDistanceJumped += toAdd;
				
				if(toAdd > LongestSuccessfulJump)
				{
					LongestSuccessfulJump = toAdd;
				}
				
				
				EKBikeDef bikeDef = rider.GetBike().bikeDef;
				if(bikeDef != null && toAdd > bikeDef.LongestSuccessfulJump)
				{
					bikeDef.LongestSuccessfulJump = toAdd;
				}
				
				// Clearing the flag makes the success path run once per landing; later steps skip
				// this block.
				waitingForGrounded = false;

				//Called after waiting for X amount of time so that things like the confetti don't "pop". Have to wait for the physics to settle first.
				EKGameState.EndOfRunGrounded();
				timeStuck = 0f;
				gotStuck = false;
			}
		}
		
		//Before the player gets the chance to control the dead man, have to make sure the we know when he has finally landed
		if(waitForBothWheelsGrounded && frontwheelGrounded && backwheelGrounded)
		{
			rider.GetBike().EndOfRun();	//This sets timeScale = 0.1, so leave it so that the player sees the the ragdoll land on its back before entering normal slow mo
			waitForBothWheelsGrounded = false;
		}	
	}
	
	/// <summary>
	/// True only between the end marker and the end of the end ramp, after the stuck timer passed 1
	/// s; a successful landing, a rewind or Reset clears it.
	/// </summary>
	public bool IsStuck()
	{
		if(endRampReached && !endOfEndRampReached && gotStuck)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Compares only the wheel's x with the end-ramp x recorded by EndOfRampReached.
	/// </summary>
	bool HasWheelLandedAfterRamp(WheelPos wheelPos)
	{
		if(rider.GetBike().wheelEKBikeWheels[(int)wheelPos].transform.position.x > endRampPosition.x)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Tests height, not horizontal position: the rear wheel's y against the end marker's y plus
	/// 0.2.
	/// </summary>
	bool HasRearWheelPassedMarker()
	{
		if(rider.GetBike().wheelEKBikeWheels[(int)WheelPos.Rear].transform.position.y > endMarkerPosition.y + 0.2)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// A take-off is a step with both wheels off after at least one was down, and a landing is the
	/// reverse. Between them, each step adds the absolute change in body angle to totalRotation.
	/// </summary>
	void UpdateJumpAndRotation(bool frontwheelGrounded, bool backwheelGrounded, Transform bodyTrans)
	{
		if(frontwheelGrounded || backwheelGrounded)
		{
			// The event fires on every grounded step that touches a trampoline, not once per
			// take-off.
			trampolineTakeOff = rider.GetBike().IsOnTrampoline(WheelPos.Fore) || rider.GetBike().IsOnTrampoline(WheelPos.Rear);
			if(trampolineTakeOff)
			{
				if(onTrampolineTakeOff != null)
				{
					onTrampolineTakeOff(CurrentPosition());
				}
			}
		}

		// Check if we're in the air
		if (!frontwheelGrounded && !backwheelGrounded)
		{
			// If we've just taken off, then start tracking rotation
			if (wheelsGrounded[0] || wheelsGrounded[1])
			{
				lastAngle = GetPhysicalRotation(bodyTrans);
				totalRotation = 0;
				lastCompleteRotation = 0;
				currentRotationType = RotationType.max;
				startJumpPosition = CurrentPosition();
				timeInAir = 0;
			
				jumpCounted = false;
			}
			else
			{
				// Negative angular velocity is treated as forward and positive as backward. Each
				// change of direction clears the accumulated turn through RotationScored, so a
				// flip has to be made in one direction.
				if((bodyTrans.GetComponent<Rigidbody2D>().angularVelocity < 0) && (currentRotationType != RotationType.forward))
				{
					RotationScored();
					currentRotationType = RotationType.forward;
				}
				if((bodyTrans.GetComponent<Rigidbody2D>().angularVelocity > 0) && (currentRotationType != RotationType.backward))
				{
					RotationScored();
					currentRotationType = RotationType.backward;
				}
							
				float currentAngle = GetPhysicalRotation(bodyTrans);
				// Atan2 returns angles in -180..180, so crossing the wrap would look like a
				// near-360 jump. For example, a last angle of 170 and a current one of -175 shift
				// the last angle to -190, and the step adds 15.
				if(lastAngle > minRotation && currentAngle < -90f)
				{
					lastAngle -= 360;
				}
				else if(lastAngle < -90f && currentAngle > minRotation)
				{
					lastAngle += 360;
				}
				
				totalRotation += Mathf.Abs(lastAngle - currentAngle);
				lastAngle = currentAngle;
				
				timeInAir += Time.deltaTime;
				if(onUpdateAirTime != null)
				{
					// The first call reports the whole time once it reaches 0.7 s, and later calls
					// report each step's delta, so listeners sum to the true air time. With no
					// listener, jumpCounted stays false.
					if(!jumpCounted && timeInAir >= minAirTime)
					{
						jumpCounted = true;
						onUpdateAirTime(timeInAir, EKBikeMgr.SelectedBikeID);
					}
					else if(jumpCounted)
					{
						onUpdateAirTime(Time.deltaTime, EKBikeMgr.SelectedBikeID);
					}
				}
			}
			
			// The first flip counts at 200 degrees of accumulated turn and each later one 360
			// degrees past the last counted value; e.g. counting at 205 means the next needs 565.
			if(lastCompleteRotation == 0)
			{
				if(totalRotation >= 200)
				{
					FullRotation();
				}
			}
			else if(totalRotation >= lastCompleteRotation + 360)
			{
				FullRotation();
			}
		}
		else // At least one wheel is grounded
		{
			// Landed runs before timeInAir is cleared so it can report the finished jump.
			if(!wheelsGrounded[0] && !wheelsGrounded[1])        //I don't know why, but without this the timeInAir is being counted frame perfect instead of using just one wheel colliding with the ground as a limit.
			{
				RotationEnded();
				totalRotation = 0;
				lastCompleteRotation = 0;
				currentRotationType = RotationType.max;
				Landed();
				timeInAir = 0;
			
				jumpCounted = false;
			}
		}
	}
	
	/// <summary>
	/// In the tutorial it returns before updating lastCompleteRotation, so it is called again on
	/// every step past the threshold. A max-direction flip raises numFlips but neither global
	/// counter.
	/// </summary>
	void FullRotation()
	{
		if(EKTutorial.IsInTutorial)
		{
			return;
		}

		Debug.Log("Full rotation completed with rotation " + totalRotation);
		switch(currentRotationType)
		{
		case RotationType.forward:
			ForwardFlips++;
			break;
		case RotationType.backward:
			BackwardFlips++;
			break;
		}
		numFlips++;
		if(onFullRotation != null)
		{
			onFullRotation(currentRotationType);
		}
		lastCompleteRotation = totalRotation;
	}
	
	/// <summary>
	/// A wheelie begins on the step where the front wheel leaves the ground while the rear stays
	/// down. After 0.4 s, onUpdateWheelie gets each step's delta, not the first 0.4 s.
	/// </summary>
	void UpdateWheelie(bool frontwheelGrounded, bool backwheelGrounded)
	{
		if(!frontwheelGrounded && backwheelGrounded)
		{
			if(wheelsGrounded[0] == true)
			{
				timeInWheelie = 0;
				lastWheelieUpdate = CurrentPosition();
				wheelieDistance = 0;
			}
			else
			{
				float toAdd = (CurrentPosition() - lastWheelieUpdate).magnitude;
				toAdd *= toFeet;
				wheelieDistance += toAdd;
				lastWheelieUpdate = CurrentPosition();
				timeInWheelie += Time.deltaTime;
				
				if(timeInWheelie >= minWheelieTime)
				{
					if(onUpdateWheelie != null)
					{
						onUpdateWheelie(Time.deltaTime, EKBikeMgr.SelectedBikeID);
					}
				}
			}
		}
		else if(timeInWheelie > 0)
		{
			// Allow a little leeway for the front wheel coming back down
			if(frontwheelGrounded || timeInAir > 0.2f)
			{
				WheelieEnded();
				timeInWheelie = 0;
				wheelieDistance = 0;
			}
		}
	}
	
	/// <summary>
	/// Uses the absolute horizontal velocity scaled by 3.6. topSpeed is kept per run and also sent
	/// through runTopSpeed at the end marker.
	/// </summary>
	void UpdateSpeed()
	{
		float currentSpeed = Mathf.Abs(rider.GetBike().GetVelocity().x);
		
		currentSpeed *= 3.6f;
		
		if(currentSpeed > topSpeed)
		{
			topSpeed = currentSpeed;
			
			if(newTopSpeedReached != null)
			{
				newTopSpeedReached(topSpeed);
			}
		}
	}
	
	/// <summary>
	/// Height is the world y in feet clamped at 0. The airborne peak is kept in world units, and on
	/// the first grounded step below it the fall is converted; a peak of 10 landing at 2 gives 8 ×
	/// 3.28084 ≈ 26.2 ft. A peak at or below 0 is never recorded.
	/// </summary>
	void UpdateHeight(bool frontwheelGrounded, bool backwheelGrounded)
	{
		float currentHeight = CurrentPosition().y * toFeet;    
		if(currentHeight < 0f) 
		{
			currentHeight = 0f; //set min to 0
		}
		
		if(currentHeight > topHeight)
		{
			topHeight = currentHeight;
			
			if(topHeight > GreatestHeightReached)
			{
				GreatestHeightReached = topHeight;
			}			
			
			if(newTopHeightReached != null)
			{
				newTopHeightReached(topHeight);
			}
		}
		
		//Started a jump
		if(!frontwheelGrounded && !backwheelGrounded)
		{
			if(CurrentPosition().y > currentAirHeightReached)
			{
				currentAirHeightReached = CurrentPosition().y;
			}

			if(trampolineTakeOff)
			{
				if(onUpdateTrampolineHeight != null)
				{
					onUpdateTrampolineHeight(CurrentPosition());
				}
			}
		}
		else if(currentAirHeightReached > 0)
		{
			if(currentAirHeightReached > CurrentPosition().y)
			{
				float fallAmount = currentAirHeightReached - CurrentPosition().y;
				fallAmount *= toFeet;
				if(fallAmount > BiggestFallSurvived)
				{
					BiggestFallSurvived = fallAmount;
				}
				currentAirHeightReached = 0;
			}
		}
	}
	
	/// <summary>
	/// rider is assigned only here, so onRestart has to fire before a run starts. The airborne
	/// timers, positions, crashedDistance and the saved checkpoint are left as they are.
	/// </summary>
	void Reset()
	{
		inRun = false;
		rider = GetComponent<EKMan>();
		timeInAir = 0;
		jumpCounted = false;
		timeInWheelie = 0;
		wheelieDistance = 0;
		totalRotation = 0;
		lastCompleteRotation = 0;
		wheelsGrounded[0] = true;
		wheelsGrounded[1] = true;
		waitingForGrounded = false; 
		waitForBothWheelsGrounded = false;
		topHeight = 0;
		topSpeed = 0;
		numFlips = 0;
		acccelerationStarted = false;
		currentRotationType = RotationType.max;
		timeAcceleratorLifted = 0f;        
		mainJumpStarted = false;        
		endRampReached = false;
		endOfEndRampReached = false;
		currentAirHeightReached = 0;
		lastVelocity = Vector2.zero;
		timeStuck = 0f;
		gotStuck = false;
		fireCount = 0;
		trampolineTakeOff = false;

		checkpointCountIn = 0f;
	}

	/// <summary>
	/// Stats already written to TDPlayerPrefs, plus topHeight, topSpeed, fire state and accelerator
	/// time, are not part of the snapshot and are not rolled back by a rewind.
	/// </summary>
	void CheckpointReached()
	{
		checkpointStats.timeInAir = timeInAir;
		checkpointStats.jumpCounted = jumpCounted;
		checkpointStats.timeInWheelie = timeInWheelie;
		checkpointStats.wheelieDistance = wheelieDistance;
		checkpointStats.totalRotation = totalRotation;
		checkpointStats.lastCompleteRotation = lastCompleteRotation;
		checkpointStats.wheelsGrounded0 = wheelsGrounded[0];
		checkpointStats.wheelsGrounded1 = wheelsGrounded[1];
		checkpointStats.waitingForGrounded = waitingForGrounded;
		checkpointStats.waitForBothWheelsGrounded = waitForBothWheelsGrounded;
		checkpointStats.numFlips = numFlips;
		checkpointStats.currentRotationType = currentRotationType;
		checkpointStats.mainJumpStarted = mainJumpStarted;
		checkpointStats.endRampReached = endRampReached;
		checkpointStats.endOfEndRampReached = endOfEndRampReached;
		checkpointStats.currentAirHeightReached = currentAirHeightReached;
		checkpointStats.lastVelocity = lastVelocity;
		checkpointStats.timeStuck = timeStuck;
		checkpointStats.gotStuck = gotStuck;
		checkpointStats.trampolineTakeOff = trampolineTakeOff;
	}

	/// <summary>
	/// Besides restoring the snapshot, it starts the count-in that FixedUpdate uses to ramp
	/// timeScale back up.
	/// </summary>
	void RestartCheckpoint()
	{
		timeInAir = checkpointStats.timeInAir;
		jumpCounted = checkpointStats.jumpCounted;
		timeInWheelie = checkpointStats.timeInWheelie;
		wheelieDistance = checkpointStats.wheelieDistance;
		totalRotation = checkpointStats.totalRotation;
		lastCompleteRotation = checkpointStats.lastCompleteRotation;
		wheelsGrounded[0] = checkpointStats.wheelsGrounded0;
		wheelsGrounded[1] = checkpointStats.wheelsGrounded1;
		waitingForGrounded = checkpointStats.waitingForGrounded;
		waitForBothWheelsGrounded = checkpointStats.waitForBothWheelsGrounded;
		numFlips = checkpointStats.numFlips;
		currentRotationType = checkpointStats.currentRotationType;
		mainJumpStarted = checkpointStats.mainJumpStarted;
		endRampReached = checkpointStats.endRampReached;
		endOfEndRampReached = checkpointStats.endOfEndRampReached;
		currentAirHeightReached = checkpointStats.currentAirHeightReached;
		lastVelocity = checkpointStats.lastVelocity;
		timeStuck = checkpointStats.timeStuck;
		gotStuck = checkpointStats.gotStuck;
		trampolineTakeOff = checkpointStats.trampolineTakeOff;

		checkpointCountIn = checkpointCountInTime;
	}
	
	void RunStarted(Vector2 startPos)
	{
		inRun = true;
	}
	
	/// <summary>
	/// Adds every jump's air time to the total, including jumps shorter than minAirTime. The height
	/// passed is the run's maximum, not this jump's.
	/// </summary>
	void Landed()
	{
		TotalAirTime += timeInAir;
		
		if(timeInAir > LongestAirTime)
		{
			LongestAirTime = timeInAir;
		}
		
		if(onJumpCompleted != null)
		{
			onJumpCompleted(timeInAir, topHeight, EKBikeMgr.SelectedBikeID);
		}
	}
	
	/// <summary>
	/// Only time beyond 0.4 s is stored and reported (1.3 s gives 0.9), while the distance covers
	/// the whole wheelie.
	/// </summary>
	void WheelieEnded()
	{
		if(timeInWheelie >= minWheelieTime)
		{
			float toAdd = timeInWheelie - minWheelieTime;
			TotalWheelieTime += toAdd;
			
			TotalWheelieDistance += wheelieDistance;
			if(toAdd > LongestSuccessfulWheelie)
			{
				LongestSuccessfulWheelie = toAdd;
			}
			
			if(onWheelieCompleted != null)
			{
				onWheelieCompleted(toAdd, EKBikeMgr.SelectedBikeID);
			}
		}
	}
	
	void RotationEnded()
	{
	}
	
	/// <summary>
	/// Clearing both values puts the next flip back on the 200-degree first-flip threshold.
	/// </summary>
	public void RotationScored()
	{
		RotationEnded();
		totalRotation = 0;
		lastCompleteRotation = 0;
	}
	
	/// <summary>
	/// Angle in degrees of the body's local x axis in the world XY plane; a body pointing straight
	/// up gives 90.
	/// </summary>
	public float GetPhysicalRotation(Transform bodyTrans)
	{
		Vector3 direction = bodyTrans.TransformDirection(new Vector3(1, 0, 0));
		float rotationAngle = Mathf.Atan2(direction.y, direction.x) * 180/Mathf.PI;
		return rotationAngle;
	}
	
	void StartJumpReached(Vector3 startPos)
	{
		mainJumpStarted = true;
	}
	
	/// <summary>
	/// Raises both landing waits. The airborne timers start at 1 s, above the 0.1 s limit, so a
	/// landing is recognised only after real contact.
	/// </summary>
	void EndMarkerReached(Vector3 endPos)
	{
		endRampReached = true;
		waitForBothWheelsGrounded = true;
		waitingForGrounded = true;
		timeFrontWheelAirborne = 1f;	//both reset to zero ever fixed update so set this to something above
		timeBackWheelAirborne = 1f;
		endMarkerPosition = endPos;        

		if(runTopSpeed != null)
		{
			runTopSpeed(topSpeed);
		}
	}
	
	void EndOfRampReached(Vector2 endRampPos)
	{
		endOfEndRampReached = true;
		endRampPosition = endRampPos;        
	}

	/// <summary>
	/// The flip record uses numFlips counted over the whole run.
	/// </summary>
	void EndRunBikeOffScreen(Vector2 bikePosition)
	{
		rider.GetBike().Stop();

		if(numFlips > MostFlipsInOneSuccessfulJump)
		{
			MostFlipsInOneSuccessfulJump = numFlips;
		}
	}
	
	public float TimeAcceleratorLifted()
	{
		return timeAcceleratorLifted;
	}

	/// <summary>
	/// Clearing both waits stops any success landing or EndOfRun after a crash, and the ragdoll
	/// distance starts from the crash point. The invincibility flag is set only before the main
	/// jump: if bike 1 or 3 is owned, or bike 20 is owned and the current level's BestTrophy is at
	/// least 0.
	/// </summary>
	void Crash(Vector2 crashPos, int currentBike)
	{
		//We don't count crashes that happen mid-jump towards achieving the invincibility conditions
		if (!InvincibilityConditionsMet && !mainJumpStarted)
		{
			//Check buying basic 90cc for the first time
			EKBikeDef bikeDef = EKBikeMgr.GetBikeByID(1);
			if (bikeDef != null && bikeDef.Owned)
			{
				InvincibilityConditionsMet = true;
			}
			else
			{
				//Check buying semi-pro 250cc for the first time
				bikeDef = EKBikeMgr.GetBikeByID(3);
				if (bikeDef != null && bikeDef.Owned)
				{
					InvincibilityConditionsMet = true;
				}
				else
				{
					//Check completes basic 90cc stage 4
					bikeDef = EKBikeMgr.GetBikeByID(20);

					if (bikeDef != null && bikeDef.Owned)
					{
						LevelDef levelDef = LevelMgr.CurrentLevel;
						if (levelDef != null && levelDef.BestTrophy >= 0)
						{
							InvincibilityConditionsMet = true;
						}
					}
				}
			}
		}

		waitForBothWheelsGrounded = false;
		waitingForGrounded = false;
		lastCrashedUpdate = crashPos;
		crashedDistance = 0;
		// Only a crash after the end marker but before the end-of-end-ramp event on level 950
		// unlocks helmet 9.
		if (endRampReached && !endOfEndRampReached && LevelMgr.CurSelectedLevelID == 950)
		{
			EKHelmetMgr.UnlockHelmet(9);
		}
	}

	/// <summary>
	/// A slow bike with both wheels down is not stuck; at least one wheel has to be off the ground.
	/// </summary>
	bool IsBikeStuck(bool frontwheelGrounded, bool backwheelGrounded)
	{
		float currentSpeed = rider.GetBike().GetVelocity().magnitude;
		
		if(!frontwheelGrounded || !backwheelGrounded)
		{
			if(currentSpeed < 0.05f)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// The counter allows overlapping flames; the baseline is set only when the first one starts,
	/// so distance is not counted twice.
	/// </summary>
	void StartFire()
	{
		fireCount++;
		if(fireCount == 1)
		{
			lastFireUpdate = CurrentPosition();
		}
	}
	
	void StopFire()
	{
		fireCount--;
	}
	
	/// <summary>
	/// The segment since the last update is added to this crash's running sum and the global total,
	/// and the running sum is checked against the longest record.
	/// </summary>
	void UpdateRagdollDistance(Vector2 currentPos)
	{
		float toAdd = (currentPos - lastCrashedUpdate).magnitude * toFeet; //conversion to feet
		crashedDistance += toAdd;
		TotalCrashedDistance += toAdd;
		
		lastCrashedUpdate = currentPos;
		if(crashedDistance >= LongestCrashedDistance)
		{
			LongestCrashedDistance = crashedDistance;
		}
	}
	
	public bool MainJumpReached()
	{
		return mainJumpStarted;
	}
}
