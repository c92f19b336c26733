/*
 * Drives an orthographic 2D camera that follows a rider transform, sizing the view from the
 * rider's x speed, its height above a floor line and the tallest nearby pickup. Game-state events
 * subscribed in OnEnable move the cameraState field through the intro clip, a glide to the start
 * pose, running, the main jump and stopping past the end ramp. Update then acts on that state each
 * frame. GetTargetCameraPositionAndSetZoom works out the target centre and size,
 * UpdateOrthographicSize smooths the size, and GetAheadAmount pushes the view forward.
 * SetupCameraFollow must be called before a run starts, and Init before Update writes to
 * cameraTransition.
 */
using UnityEngine;

public class EKFollowMan : UtilsMonoSceneSingleton<EKFollowMan> {
	/// <summary>
	/// Added to the follow position; its z becomes the camera's z, since the target position keeps
	/// rawTargetPosition.z.
	/// </summary>
	public Vector3 offset = new Vector3(0f, 0f, -100f);
	
	/// <summary>
	/// Range of the speed-based orthographic size; the minimum is also the floor for the
	/// height-based size and the value Reset restores.
	/// </summary>
	public float		minViewableHeight				=	2.5f;
	public float		maxViewableHeight				=	9f;
	
	/// <summary>
	/// Fraction of the orthographic size the view is pushed ahead in x; for example, size 4 gives
	/// 2.8 units ahead.
	/// </summary>
	public float 		defaultAheadRatio				= 0.7f;

	/// <summary>
	/// World y treated as the ground line: setting the centre y to size + floorLevel puts the
	/// bottom of the view exactly here.
	/// </summary>
	public float 		floorLevel 						= -1.1f;

	/// <summary>
	/// X speed, after subtracting 2, at which the speed size reaches maxViewableHeight; for
	/// example, |vx| 22 gives ratio 0.5 and size 5.75.
	/// </summary>
	public float 		maxVelocity						= 40f;

	public float		maxHeightRatioInZoomMode 		= 0.6f;
	public float		maxFollowRatioInZoom 			= 0.8f;
	/// <summary>
	/// Playback speeds for the intro clip: normal, and the speed used once the screen is touched.
	/// </summary>
	const float	defaultAnimSpeed				= 1f;
	const float	ffwdAnimSpeed					= 8f;

	/// <summary>
	/// Seconds after which the jump intro ends even without a touch.
	/// </summary>
	const float		maxJumpIntroTime				= 5.0f;
	
	const float 	timeToZoomStartPos				= 2f;
	/// <summary>
	/// Used both as the size tolerance for finishing the glide to start and as x slack in the
	/// off-screen test.
	/// </summary>
	const float		margin							=	0.5f;

	const float		topMarginAsPercentage 			= 0.2f;

	const float		convertOthographicWidthToHeight =	1.5f;

	const float 	minZoomOutSpeed 				= 2f;
	
	/// <summary>
	/// SmoothDamp smooth time for the orthographic size.
	/// </summary>
	float 			othographicSizeSmoothDampSpeed 	= 1.2f;
	
	public bool 		trackPickups 					= true;
	/// <summary>
	/// The pickup search radius around the rider, and the extra size added on top of half the
	/// pickup's height.
	/// </summary>
	const float			pickupMargin  					= 0.4f;
	const float 		pickupRange 					= 15f;
	
	/// <summary>
	/// Added to the rider's y to get the lowest height the view must reach.
	/// </summary>
	const float 	halfPridevelSize 					= 1.1f;

	/// <summary>
	/// Starting ceiling for the size during a jump; Reset copies it back into jumpMaxCameraHeight.
	/// </summary>
	const float 	maxCameraHeight					= 9f;

	/// <summary>
	/// Width of the band above jumpMaxCameraHeight over which the size eases instead of jumping to
	/// the maximum.
	/// </summary>
	const float		maxCemerHightLerp				= 2.5f;

	const float 	distanceAllowedUnderGroundHeight = 2f;

	/// <summary>
	/// The most the size may exceed jumpMaxCameraHeight when it is capped.
	/// </summary>
	const float		lerpHeightExtension				= 1.25f;

	const float 	placePridevelOnScreenWhenHigh		= 0.5f;

	const float		minZoomInOnPlayerHeight			= 25f;

	const float 	maxZoomInOnPlayerHeight			= 50f;

	public bool 	debugLockOnFollowPos;

	public EKWhiteOut 					whiteOut;

	// Overrides
	public EKCameraSettings bikeCameraSettings			=	null;
	public EKCameraSettings skycycleCameraSettings		=	null;
	
	/// <summary>
	/// Receives the camera's local position after every follow update and after JumpToStart.
	/// </summary>
	UIScreenTransitionCamera cameraTransition;
	
	public enum CameraState {
		idle,
		preRun,
		jumpIntro,
		moveToStart,
		run,
		mainJump,
		runToEndOfRamp,
		stopCameraDead
	}
	
	enum CameraHeightType {
		useTarget,
		lerpTargetToMax,
		lerpFromBigStartToMax,
		useMax
	}
	
	
	/// <summary>
	/// Changed only through SetCameraState.
	/// </summary>
	CameraState cameraState;
	
	/// <summary>
	/// Smoothed size carried from frame to frame by UpdateOrthographicSize; Reset sets it back to
	/// minViewableHeight.
	/// </summary>
	float currentOrthographicSize;
	
	/// <summary>
	/// Pose captured by MoveToStart that the moveToStart state interpolates away from.
	/// </summary>
	Vector3 	startMovePos;
	float 		startMoveSize;
	Vector3 	targetMovePos;
	float 		targetMoveHeight;
	
	/// <summary>
	/// X positions where the main jump began and where it ends; GetCameraAheadRatio uses them.
	/// </summary>
	float		startJumpX;
	float		endJumpX;
	
	Transform cameraFollow;
	
	bool pauseCamera;
	
	bool	ffwdCamAnim;
	
	/// <summary>
	/// Set the first time the camera enters moveToStart; after that, pre-runs snap with JumpToStart
	/// instead of replaying the clip. Only Startup clears it.
	/// </summary>
	bool shownJumpIntro;
	/// <summary>
	/// Set while the screen is touched in the jump intro, so the intro ends on the first frame
	/// after release.
	/// </summary>
	bool waitingForRelease;
	/// <summary>
	/// Progress of the glide to start, from 0 upward. It is not clamped, but the Lerp and Slerp
	/// calls that use it clamp it at 1.
	/// </summary>
	float timeMoving	=	0f;
	
	Quaternion	startRotation;
	
	/// <summary>
	/// -1 means the glide duration is still to be computed on the first moveToStart frame.
	/// </summary>
	float		smoothTime;
	
	float 	stateTime;
	
	/// <summary>
	/// When set, the stopCameraDead state no longer ends the run when the rider leaves the screen.
	/// </summary>
	bool	bikeCrashed	=	false;
	
	Vector2	endRampPos;
	
	/// <summary>
	/// Set by the grounded end-run event; it chooses between ending the run and ejecting an
	/// airborne rider.
	/// </summary>
	bool bikeGrounded =false;

	/// <summary>
	/// -1 turns off the start-of-acceleration zoom; AccelerationStarted sets it to 0, and Update
	/// counts it up until it reaches 2 seconds.
	/// </summary>
	float timeSinceAcceleration	=	0f;

	/// <summary>
	/// Latched during the main jump and cleared only by Reset; while true, the camera height always
	/// uses the target size.
	/// </summary>
	bool	cameraGroundedInMainJump	=	false;

	/// <summary>
	/// Ceiling on the size. The main jump can raise it, and Reset restores it.
	/// </summary>
	float	jumpMaxCameraHeight			=	maxCameraHeight;
	
	public bool		centerInOnPlayerInAir	=	false;
	
	
	/// <summary>
	/// Caches the transition component that Update and JumpToStart write to.
	/// </summary>
	public override void Init(){
		cameraTransition = this.GetComponent<UIScreenTransitionCamera>();
	}

	/// <summary>
	/// Hides the white-out, then subscribes the handlers; OnDisable removes the same set, so a
	/// disabled camera gets no events.
	/// </summary>
	void OnEnable() {
		whiteOut.gameObject.SetActive(false);
		EKGameState.onInitLevel += InitLevelCamera;
		EKGameState.onRestart += Reset;
		EKGameState.onRewind += ResetForRewind;
		EKGameState.onPreRun += StartCameraAnim;
		EKGameState.onStartRun += StartRun;
		EKGameState.onStartJumpReached += StartJump;
		EKGameState.onEndJumpReached += EndJump;
		EKGameState.onPause += Paused;
		EKGameState.onEndRunGrounded += EndRun;
		EKGameState.onCrash += Crash;
		LevelMarker.endRampReached += EndRampReached;
		EKPridevelStateAndScoring.onAccelerationStarted += AccelerationStarted;
	}
	
	void OnDisable() {
		EKGameState.onInitLevel -= InitLevelCamera;
		EKGameState.onRestart -= Reset;
		EKGameState.onRewind -= ResetForRewind;
		EKGameState.onPreRun -= StartCameraAnim;
		EKGameState.onStartRun -= StartRun;
		EKGameState.onStartJumpReached -= StartJump;
		EKGameState.onEndJumpReached -= EndJump;
		EKGameState.onPause -= Paused;
		EKGameState.onEndRunGrounded -= EndRun;
		EKGameState.onCrash -= Crash;
		LevelMarker.endRampReached -= EndRampReached;
		EKPridevelStateAndScoring.onAccelerationStarted -= AccelerationStarted;
	}

	void SetCameraState(CameraState newCameraState){
		if(cameraState!=newCameraState){
			cameraState	=	newCameraState;
		}
	}
	
	void InitLevelCamera(){
		RestoreCameraSettings();
	}
	
	/// <summary>
	/// Resumes following without resetting the size, the jump ceiling or the acceleration timer.
	/// </summary>
	void ResetForRewind(){
		bikeCrashed	=	false;
		SetCameraState(CameraState.run);
	}
	
	/// <summary>
	/// Restores all per-run state. The timer goes back to -1, so height uses the plain target until
	/// acceleration starts, and the size starts from its minimum.
	/// </summary>
	void Reset(){	
		jumpMaxCameraHeight = maxCameraHeight;
		bikeGrounded = false;
		bikeCrashed = false;
		GetComponent<Camera>().enabled = true;
		ffwdCamAnim = false;
		pauseCamera = false;
		SetCameraState(CameraState.idle);
		if(this.GetComponent<Animation>()!=null && this.GetComponent<Animation>().isPlaying){
			this.GetComponent<Animation>().Stop();
		}
		currentorthographicVelocity = 0f;
		currentOrthographicSize = minViewableHeight;
		timeSinceAcceleration = -1f;
		cameraGroundedInMainJump = false;
	}

	/// <summary>
	/// After the intro has been shown once, this snaps straight to the start pose. Otherwise it
	/// plays the clip at normal speed for the preRun state to watch, and with no clip it starts the
	/// run at once.
	/// </summary>
	void StartCameraAnim(){
		if(shownJumpIntro){
			ffwdCamAnim = true;
			JumpToStart();
		} else {
			SetCameraState(CameraState.preRun);
			if(this.GetComponent<Animation>()!=null && this.GetComponent<Animation>().clip!=null){
				this.GetComponent<Animation>()[this.GetComponent<Animation>().clip.name].speed = defaultAnimSpeed;
				this.GetComponent<Animation>().Play(this.GetComponent<Animation>().clip.name);
			} else {
				EKGameState.StartRun(GetCameraFollow().position);
			}
		}
	}
	
	/// <summary>
	/// Stops any clip still playing and seeds currentX from the rider.
	/// </summary>
	void StartRun(Vector2 startPos){
		if(this.GetComponent<Animation>()!=null && this.GetComponent<Animation>().isPlaying){
			this.GetComponent<Animation>().Stop();
		}
		
		currentX = GetCameraFollow().position.x;
		
		SetCameraState(CameraState.run);
	}

	/// <summary>
	/// Records the jump's x span for the ahead-ratio curve and clears any pending touch release.
	/// </summary>
	void StartJump(Vector3 endJumpPos){
		startJumpX = GetCameraFollow().position.x;
		this.endJumpX = endJumpPos.x;
		
		SetCameraState(CameraState.mainJump);
		waitingForRelease = false;
	}

	void EndJump(Vector3 endJumpPos){
		SetCameraState(CameraState.run);
	}

	void Crash(Vector2 crashPos,int currentBike){
		bikeCrashed	=	true;
	}

	void EndRun(){
		bikeGrounded = true;
	}
	
	/// <summary>
	/// The camera keeps following until its left edge passes this x, then stops.
	/// </summary>
	void EndRampReached(Vector2 endRamp){
		endRampPos	=	endRamp;
		SetCameraState(CameraState.runToEndOfRamp);
	}

	void AccelerationStarted(){
		timeSinceAcceleration = 0f;
	}
	
	void LookUp(Vector2 ragdollPosition,int numBounces){
		SetCameraState(CameraState.idle);
	}
	
	public Transform GetCameraFollow(){
		return cameraFollow;
	}
	
	/// <summary>
	/// Only the horizontal extent is tested: width = size * 2 * aspect. For example, size 5 and
	/// aspect 1.6 give width 16, so x must lie within 8 of the camera; y is ignored.
	/// </summary>
	public bool IsInView(Vector2 objPosition){
		float checkWidth	=	this.GetComponent<Camera>().orthographicSize * 2 * GetComponent<Camera>().aspect;
		if(objPosition.x > transform.position.x + checkWidth *0.5f || objPosition.x < transform.position.x - checkWidth * 0.5f){
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Disables the clip's state so it does not advance during the intro; it is re-enabled when the
	/// intro ends. The call has no effect once the intro has been shown.
	/// </summary>
	public void ShowJumpIntro(){
		if(!shownJumpIntro){
			EKGameState.JumpIntro(true);
			if(this.GetComponent<Animation>()!=null && this.GetComponent<Animation>().clip!=null){
				this.GetComponent<Animation>()[this.GetComponent<Animation>().clip.name].enabled = false;
			}
			
			stateTime = 0f;
			SetCameraState(CameraState.jumpIntro);
		}
	}
	
	public void SetupCameraFollow(Transform newFollow){
		cameraFollow =	newFollow;
	}
	
	void Update(){
		if(pauseCamera){
			return;
		}
		
		// Starting from the current size and position means states that set neither leave the
		// camera where it is.
		float newOrthographicSizeForCameraFollow = GetComponent<Camera>().orthographicSize;
		Vector3 targetPosition	=	transform.position;
		bool 	useTargetStandardCamera		=	false;

		// The counter advances only from 0 up to just past 2 and then stays put; -1 stays -1.
		if(timeSinceAcceleration >=0 && timeSinceAcceleration <2f){
			timeSinceAcceleration += Time.deltaTime;
		}

		switch(cameraState){
		// With no Animation component the run starts straight away. A finished clip starts the
		// glide. A touch during the clip either cuts to the glide, if the intro was shown, or
		// plays the clip at 8x.
		case EKFollowMan.CameraState.preRun:
			if(this.GetComponent<Animation>()==null){
				EKGameState.StartRun(GetCameraFollow().position);
			} else if (!this.GetComponent<Animation>().isPlaying){
				MoveToStart();
			} else if(EKControl.ScreenTouched()){
				if(shownJumpIntro){
					GetComponent<Animation>().Stop();
					MoveToStart();
				}else if(this.GetComponent<Animation>()!=null && this.GetComponent<Animation>().clip!=null){
					this.GetComponent<Animation>()[this.GetComponent<Animation>().clip.name].speed = ffwdAnimSpeed;
				}
				ffwdCamAnim = true;
			}
			break;
		// After a touch, the first untouched frame, or 5 seconds, re-enables the clip and returns
		// to preRun.
		case EKFollowMan.CameraState.jumpIntro:
			stateTime += Time.deltaTime;
			if(EKControl.ScreenTouched()){
				waitingForRelease = true;
			} else if(waitingForRelease || stateTime>= maxJumpIntroTime){
				if(this.GetComponent<Animation>()!=null && this.GetComponent<Animation>().clip!=null){
					this.GetComponent<Animation>()[this.GetComponent<Animation>().clip.name].enabled = true;
				}
				SetCameraState(CameraState.preRun);
				EKGameState.JumpIntro(false);
				waitingForRelease = false;
			}
			break;
		case EKFollowMan.CameraState.moveToStart:	
			if(!shownJumpIntro){
				shownJumpIntro = true;
			}
			if(EKControl.ScreenTouched()){
				ffwdCamAnim = true;
			}
			if(GetTargetCameraPositionAndSetZoom(out targetPosition, out newOrthographicSizeForCameraFollow)){
				if(smoothTime<0){
					// The glide lasts distance / 20 seconds, capped at 3; for example, 30 units
					// gives 1.5 s, and fast-forward cuts it to 0.5 s.
					smoothTime = (startMovePos - targetPosition).magnitude /20f;
					if(smoothTime > 3f){
						smoothTime = 3f;
					}
				}
				float localSmoothtime = smoothTime;
				if(ffwdCamAnim){
					localSmoothtime /= 3f;
				}
				timeMoving += Time.deltaTime * (1f/localSmoothtime);
				
				
				float orthographicSize = Mathf.Lerp(startMoveSize,newOrthographicSizeForCameraFollow,timeMoving);;
				this.GetComponent<Camera>().orthographicSize =orthographicSize;
				
				targetPosition.x += GetAheadAmount();
				
				Vector3 newPosition =Vector3.Slerp(startMovePos,targetPosition,timeMoving);	
				
				float newHeight = orthographicSize + floorLevel;
				// The height eases by 1 - (1 - t)^5, so it settles early: at t = 0.5 it is already
				// about 97% of the way to the floor-aligned height.
				newHeight = Mathf.Lerp(newPosition.y, newHeight,1f -Mathf.Pow(1f-timeMoving,5));
				transform.position = new Vector3(newPosition.x,newHeight,newPosition.z);
				transform.rotation = Quaternion.Slerp(startRotation,Quaternion.identity,timeMoving);
				// The glide is done only when the position is within 0.01 and the size is within
				// margin of the target.
				if((transform.position - targetPosition).magnitude <0.01f && Mathf.Abs(GetComponent<Camera>().orthographicSize - newOrthographicSizeForCameraFollow) < margin){
					EKGameState.StartRun(GetCameraFollow().position);
				}
			} else {					
				EKGameState.StartRun(GetCameraFollow().position);
			}		
			break;

		case EKFollowMan.CameraState.run:
			if(GetTargetCameraPositionAndSetZoom(out targetPosition, out newOrthographicSizeForCameraFollow)){
				useTargetStandardCamera = true;
			}
			break;

		case EKFollowMan.CameraState.mainJump:
			if(GetTargetCameraPositionAndSetZoom(out targetPosition, out newOrthographicSizeForCameraFollow)){
				useTargetStandardCamera = true;
			}
			break;

		case EKFollowMan.CameraState.runToEndOfRamp:
			if(GetTargetCameraPositionAndSetZoom(out targetPosition, out newOrthographicSizeForCameraFollow)){
				useTargetStandardCamera = true;
			}		
			// Switches to stopCameraDead once the view's left edge is past the end ramp's x.
			float checkWidth	=	this.GetComponent<Camera>().orthographicSize * 2 * GetComponent<Camera>().aspect;
			if(transform.position.x - checkWidth*0.5f > endRampPos.x){
				SetCameraState(CameraState.stopCameraDead);
			}
			break;

		case EKFollowMan.CameraState.stopCameraDead:
			// The camera holds still. When an uncrashed rider has left the right edge, an airborne
			// rider is ejected and a grounded one ends the run. The state then goes to idle, so
			// this fires once.
			targetPosition = transform.position;
			transform.position =targetPosition;
			// Check bike offscreen
			if(!bikeCrashed && HasPridevelDissapearedFromView()){
				if(!bikeGrounded){
					EKGame.Pridevel.Man.EjectPridevel("stop_camera_dead", "airborne", true);
				} else {
					EKGameState.EndRunBikeOffScreen(GetCameraFollow().position);
				}
				SetCameraState(CameraState.idle);
			}
			break;
		default:
			break;
		}
		// Shared by run, mainJump and runToEndOfRamp: it adds the ahead offset, applies the size
		// and position, and mirrors the position to the transition.
		if(useTargetStandardCamera){
			targetPosition.x += GetAheadAmount();
			this.GetComponent<Camera>().orthographicSize = newOrthographicSizeForCameraFollow;
			transform.position  = UpdateFollowTarget(targetPosition);
			cameraTransition.position = transform.localPosition;
		}
	}

	/// <summary>
	/// Places the camera at the start pose in one step, unlike MoveToStart's glide; the success
	/// flag from the target call is not checked.
	/// </summary>
	public void JumpToStart(){
		SetCameraState(CameraState.idle);
		float newOrthographicSizeForCameraFollow = GetComponent<Camera>().orthographicSize;
		Vector3 targetPosition	=	transform.position;
		GetTargetCameraPositionAndSetZoom(out targetPosition, out newOrthographicSizeForCameraFollow);
		this.GetComponent<Camera>().orthographicSize = newOrthographicSizeForCameraFollow;
		targetPosition.x += GetAheadAmount();
		this.transform.position = targetPosition;
		cameraTransition.position = transform.localPosition;
		transform.rotation = Quaternion.identity;

		EKGameState.StartRun(GetCameraFollow().position);
	}

	/// <summary>
	/// Captures the pose to interpolate from; smoothTime -1 defers the duration until the target is
	/// known.
	/// </summary>
	void MoveToStart(){
		SetCameraState(CameraState.moveToStart);
		timeMoving = 0f;
		startRotation = transform.rotation;
		startMovePos	=	transform.position;
		startMoveSize = GetComponent<Camera>().orthographicSize;
		smoothTime = -1;
	}
	
	/// <summary>
	/// True once the rider's x, less margin, is past the right edge; for example, camera x 10 and
	/// width 16 put the edge at 18, so rider x 18.6 returns true.
	/// </summary>
	bool HasPridevelDissapearedFromView(){
		float checkWidth	=	this.GetComponent<Camera>().orthographicSize * 2 * GetComponent<Camera>().aspect;
		if(GetCameraFollow().position.x - margin > transform.position.x + checkWidth *0.5f){
			return true;
		}	
		
		return false;
	}
	
	
	/// <summary>
	/// Scales with the current size, so a wider view looks further ahead.
	/// </summary>
	float GetAheadAmount(){
		return this.GetComponent<Camera>().orthographicSize * GetCameraAheadRatio();
	}
	
	float GetCameraAheadRatio(){
		float ratio;
		// During the main jump, the ratio eases from the default to 0 at a goal x and back to the
		// default at the jump's end. The goal is the tutorial flash trigger when one will show,
		// and the midpoint otherwise. For example, start 0, end 40, rider at 10 gives
		// SmoothStep(0.5) = 0.5, so 0.35; SmoothStep clamps, so past the end the ratio is the
		// default.
		if(cameraState == EKFollowMan.CameraState.mainJump){

			float startJumpToGoalDistance;
			float goalToEndJumpDistance;
			if(LevelMgr.CurrentLevelSetup.WillShowTutorial()){
				startJumpToGoalDistance = LevelMgr.CurrentLevelSetup.GetFlashTriggerPos().x - startJumpX;

				goalToEndJumpDistance = endJumpX - startJumpX - startJumpToGoalDistance;
			} else {
				startJumpToGoalDistance = (endJumpX - startJumpX)*0.5f;
				goalToEndJumpDistance = startJumpToGoalDistance;
			}

			float distFromStartJump = GetCameraFollow().position.x 	-startJumpX;
			
			if(distFromStartJump <= startJumpToGoalDistance){
				ratio = Mathf.Lerp(defaultAheadRatio,0f,Mathf.SmoothStep(0,1,distFromStartJump/startJumpToGoalDistance));
			} else {
				ratio = Mathf.Lerp(0,defaultAheadRatio,Mathf.SmoothStep(0f,1f,(distFromStartJump-startJumpToGoalDistance)/goalToEndJumpDistance));
			}
		} else {
			ratio = defaultAheadRatio;
		}
		return ratio;
	}

	/// <summary>
	/// Each call also steps the size smoothing through UpdateOrthographicSize, so the smoothed size
	/// moves every time this is called.
	/// </summary>
	bool GetTargetCameraPositionAndSetZoom(out Vector3 targetCameraPosition,out float targetCameraHeight){
		float orthographicSizeForSpeed = minViewableHeight;
		if(GetCameraFollow()==null){
			targetCameraPosition = Vector3.zero;
			targetCameraHeight = 0;
			return false;
		}

		Rigidbody2D rb2d	=	GetCameraFollow().GetComponent<Rigidbody2D>();
		Vector3 rawTargetPosition = GetCameraFollow().transform.position + offset;
		
		
		if(rb2d){
			// Lerp clamps the ratio, so speeds at or below 2 give the minimum size and 42 or more
			// give the maximum.
			float ratio = (Mathf.Abs(rb2d.velocity.x) - 2)/ maxVelocity;
			orthographicSizeForSpeed = Mathf.Lerp(minViewableHeight,maxViewableHeight,ratio);
		}else {
			orthographicSizeForSpeed = minViewableHeight;
			
		}
		
		Vector2	startDrawCenterPos  = rawTargetPosition;
		startDrawCenterPos.y = floorLevel;

		// Height of the rider above the floor; it is raised so the view reaches halfPridevelSize above
		// the rider, then 20% is added and the result halved, since orthographic size is half the
		// view height. E.g. height 10 gives 11.1, then 6.66.
		float orthographicSizeForDistance =GetCameraFollow().transform.position.y- startDrawCenterPos.y;  
		
		float pridevelBottom = rawTargetPosition.y +halfPridevelSize;

		if(startDrawCenterPos.y + orthographicSizeForDistance < pridevelBottom){
			orthographicSizeForDistance = pridevelBottom - startDrawCenterPos.y;

		}

		float topMargin = orthographicSizeForDistance * topMarginAsPercentage;

		orthographicSizeForDistance = (orthographicSizeForDistance + topMargin) /2f;


		

		if(orthographicSizeForDistance < minViewableHeight){
			orthographicSizeForDistance = minViewableHeight;
		}

		float pickupHeight = 0;
		Vector2 highestTarget;
		// Size needed to keep the tallest pickup in view: half its height above the floor, plus
		// pickupMargin. For example, y 8.9 with floor -1.1 gives 10, then 5, then 5.4.
		if(trackPickups && LevelSetup.GetHighestTargetInRange(GetCameraFollow().position,pickupRange,out highestTarget)){
			float heightToTarget = highestTarget.y - floorLevel;
			pickupHeight = heightToTarget/2f;
			pickupHeight += pickupMargin;
		}

		targetCameraHeight = UpdateOrthographicSize(orthographicSizeForDistance, orthographicSizeForSpeed, pickupHeight); 

		
		CameraHeightType cameraHeightType;

		float lerpVal = 0;
		float lerpValForBigStartLerp = 0;

		// Decided on the main jump's frames until latched. A size within the ceiling latches at
		// once. Otherwise, once the camera centre is at or below the floor-aligned centre, the
		// ceiling is raised to this size and latched. The local bikeGrounded hides the field.
		if(!cameraGroundedInMainJump && cameraState == EKFollowMan.CameraState.mainJump){
			bool bikeGrounded = false;
			if(transform.position.y<= targetCameraHeight + floorLevel){
				bikeGrounded = true;
			}
			if(targetCameraHeight <= jumpMaxCameraHeight){
				cameraGroundedInMainJump = true;
			}else if(bikeGrounded){
				jumpMaxCameraHeight = targetCameraHeight;
				cameraGroundedInMainJump = true;
			}
		}
		// Example with ceiling 9 and target 10: a timer at 1 s gives lerpFromBigStartToMax with
		// lerpVal 0.5 and big-start value 0.4. A timer past 2 gives lerpTargetToMax with lerpVal
		// 0.4. A target of 12 gives useMax.
		if(targetCameraHeight <= jumpMaxCameraHeight || cameraGroundedInMainJump == true || timeSinceAcceleration < 0){
			cameraHeightType = CameraHeightType.useTarget;
		}else if(timeSinceAcceleration <= 2f && timeSinceAcceleration >=0){
			cameraHeightType = CameraHeightType.lerpFromBigStartToMax;
			lerpVal =  timeSinceAcceleration/2f;
			lerpValForBigStartLerp = (targetCameraHeight - jumpMaxCameraHeight)/ maxCemerHightLerp;
		}else if(targetCameraHeight <= jumpMaxCameraHeight + maxCemerHightLerp){
			cameraHeightType = CameraHeightType.lerpTargetToMax;
			lerpVal =  (targetCameraHeight - jumpMaxCameraHeight)/ maxCemerHightLerp;
		} else {
			cameraHeightType = CameraHeightType.useMax;
		}
		
		
		
		
		Vector3 newPos = rawTargetPosition;
		float newHeight;
		// This centre puts the rider half a size above the middle of the view. Each branch raises
		// it to the floor-aligned centre if lower, so the bottom of the view never drops below
		// floorLevel.
		float cameraCenterTarget = rawTargetPosition.y - jumpMaxCameraHeight *0.5f;
		// The size is capped at ceiling + lerpHeightExtension, and the view follows the rider
		// vertically instead of resting on the floor.
		if( cameraHeightType == CameraHeightType.useMax){
			targetCameraHeight = jumpMaxCameraHeight + lerpHeightExtension;
			
			cameraCenterTarget = rawTargetPosition.y - targetCameraHeight*0.5f;
			
			
			
			newHeight = targetCameraHeight + floorLevel;
			if(cameraCenterTarget < newHeight){
				cameraCenterTarget = newHeight;
			}
			
			newPos.y = cameraCenterTarget;
		} else if(cameraHeightType == CameraHeightType.lerpTargetToMax){
			float oldTargetHeight = targetCameraHeight + floorLevel;
			
			targetCameraHeight = GetLerpedHeight(jumpMaxCameraHeight,lerpVal);
			
			
			cameraCenterTarget = rawTargetPosition.y - targetCameraHeight*0.5f;
			
			newHeight = targetCameraHeight + floorLevel;
			if(cameraCenterTarget < newHeight){
				cameraCenterTarget = newHeight;
			}
			
			newPos.y= Mathf.Lerp(oldTargetHeight, cameraCenterTarget,lerpVal);
			
		}else if(cameraHeightType == CameraHeightType.lerpFromBigStartToMax){
			
			float oldTargetHeight = targetCameraHeight + floorLevel;
			
			
			float absoluteMax = GetLerpedHeight(jumpMaxCameraHeight,lerpValForBigStartLerp);
			targetCameraHeight = Mathf.Lerp(targetCameraHeight,absoluteMax,lerpVal);
			
			cameraCenterTarget = rawTargetPosition.y - targetCameraHeight*0.5f;
			
			
			
			newHeight = targetCameraHeight + floorLevel;
			if(cameraCenterTarget < newHeight){
				cameraCenterTarget = newHeight;
			}
			
			newPos.y= Mathf.Lerp(oldTargetHeight, cameraCenterTarget,lerpVal);
		}else {
			newHeight = targetCameraHeight + floorLevel;
			
			newPos.y = newHeight; // make player sit low
		}

		targetCameraPosition = newPos;
		return true;
	}

	/// <summary>
	/// Clamps lerpVal at 1 and applies a sine ease-out; for example, 0.5 gives sin(π/4) ≈ 0.707, so
	/// a ceiling of 9 gives about 9.88.
	/// </summary>
	float GetLerpedHeight(float jumpMaxCameraHeight, float lerpVal){
		lerpVal = Mathf.Min(lerpVal,1f);
		lerpVal = Mathf.Sin(lerpVal*Mathf.PI*0.5f);
		return Mathf.Lerp(jumpMaxCameraHeight,jumpMaxCameraHeight + lerpHeightExtension,lerpVal);
	}

	/// <summary>
	/// Smooths toward the largest of the three sizes, but never returns less than the distance
	/// size, so the rider's height is never cut off while the zoom catches up.
	/// </summary>
	float UpdateOrthographicSize(float orthographicSizeForDistance, float newTargetOrthographicSizeForSpeed, float orthographicSizeForPickup){
		float targetOrtho = Mathf.Max(Mathf.Max(newTargetOrthographicSizeForSpeed,orthographicSizeForPickup),orthographicSizeForDistance);
		
		currentOrthographicSize = Mathf.SmoothDamp(currentOrthographicSize,targetOrtho,ref currentorthographicVelocity,othographicSizeSmoothDampSpeed);
		
		float localCurrentSize;
		
		if(currentOrthographicSize >= orthographicSizeForDistance){
			localCurrentSize =  currentOrthographicSize;
		} else {
			localCurrentSize =  orthographicSizeForDistance;
		}
		
		return localCurrentSize;
	}
	
	/// <summary>
	/// Exponential approach scaled by speed: it returns pastPosition unchanged when deltaTime *
	/// speed is 0, and otherwise decays the offset by e^-dt around a velocity-corrected target.
	/// </summary>
	float EKSmoothDamp(float pastPosition, float pastTargetPosition, float targetPosition, float speed)
	{
		float deltaTime=Time.deltaTime * speed;
		if(deltaTime  == 0)
			return pastPosition;
		float pastVelocity = (targetPosition - pastTargetPosition)/deltaTime;
		float baseForChange = pastPosition - pastTargetPosition + pastVelocity;
		return targetPosition  - pastVelocity + baseForChange* Mathf.Exp(-deltaTime);
	}
	
	
	/// <summary>
	/// SmoothDamp velocity for the size; Reset zeroes it.
	/// </summary>
	float currentorthographicVelocity;
	
	float currentX;
	float currentXVelocity;
	
	Vector2 currAnimvelocity;
	
	/// <summary>
	/// By default it returns the target unchanged and stores its x. The animated path smooth-damps
	/// x and y over 0.05 s and keeps the camera's z.
	/// </summary>
	Vector3 UpdateFollowTarget(Vector3 newTargetPosition, bool animatedBike = false){

		if(animatedBike){
			Vector2 targetPos = Vector2.SmoothDamp(transform.position,newTargetPosition,ref currAnimvelocity,0.05f);
			return new Vector3(targetPos.x,targetPos.y,transform.position.z);
		} else {
			currentX = newTargetPosition.x;
			return new Vector3(currentX,newTargetPosition.y,newTargetPosition.z);
		}
		
	}

	/// <summary>
	/// While paused, Update returns before doing anything.
	/// </summary>
	public void Paused(bool pause){
		pauseCamera = pause;
	}

	/// <summary>
	/// Lets the next pre-run play the intro clip again.
	/// </summary>
	public void Startup(){
		shownJumpIntro = false;
	}

	public void PlayWhiteOut(){
		whiteOut.PlayWhiteOut();
	}

	public void StoreCameraSettings(){

	}

	/// <summary>
	/// Applies the settings for the current vehicle when a level initialises.
	/// </summary>
	public void RestoreCameraSettings(){
		switch(GetVehicleType()){
		case EKBike.VehicleType.bike:
			if(bikeCameraSettings!=null){
				bikeCameraSettings.RestoreSettings(this);
			}
			break;
		case EKBike.VehicleType.skycycle:
			if(skycycleCameraSettings!=null){
				skycycleCameraSettings.RestoreSettings(this);
			}
			break;
		default:
			// Also reached when there is no Pridevel (GetVehicleType returns max).
			Debug.LogError("No file supplied for vehicle type "+GetVehicleType().ToString());
			break;
		}
	}

	public EKBike.VehicleType GetVehicleType(){
		if(EKGame.Pridevel!=null){
			return EKGame.Pridevel.Bike.vehicleType;
		} else {
			return EKBike.VehicleType.max;
		}
	}

	/// <summary>
	/// The speed-based size ceiling.
	/// </summary>
	public float GetMaxOrthographicSizeForSpeed(){
		return maxViewableHeight;
	}
}
