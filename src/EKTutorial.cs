/*
 * Runs a first-play speed tutorial, a rotation tutorial and two one-time trophy tips as a small
 * state machine whose state is static, so every instance shares it. The speed path waits in
 * monitorSpeed until the bike stands still with no gas, shows a prompt, and dismisses it once gas
 * is held for 0.1 s. The rotation path lowers Time.timeScale toward 0.05, moves the real rider
 * under a hidden holder, poses a copy to match, and has the player spin the copy backward, then
 * forward, then steady it. In endTutorial the real rider is turned to the copy's angle and the
 * time scale is put back. Game restart, crash and quit events are hooked in Awake and unhooked in
 * OnDestroy, and watched flags persist through TDPlayerPrefs.
 */
using UnityEngine;

public class EKTutorial : MonoBehaviour
{
	/// <summary>
	/// Rate at which rotation speed builds while a button is held, in degrees per second per
	/// second; at a 0.02 s frame it adds 2.4 deg/s.
	/// </summary>
	const float increaseRotSpeed 	= 120.0f;
	const float maxRotationSpeed 	= 150.0f;					/// note: THIS NEEDS TO MATCH UP WITH THE TORQUE IN THE BIKES BikeDef!	
	/// <summary>
	/// Multiplies the speed change when input opposes the current spin: 120 * 3.5 = 420 deg/s per
	/// second, so a reverse takes hold quickly.
	/// </summary>
	const float reverseRotateBoost 	= 3.5f;
	/// <summary>
	/// With no input, speed decays at 120 * 0.15 = 18 deg/s per second, so a spin at the 150 cap
	/// takes about 8.3 s to stop.
	/// </summary>
	const float slowRotateBoost 	= 0.15f;
	
	/// <summary>
	/// Degrees the copy must turn in rotateBwd before the tutorial moves on; minFwdRotation is the
	/// same for rotateFwd.
	/// </summary>
	const float minBwdRotation 		= 45f;
	const float minFwdRotation 		= 45f;

	/// <summary>
	/// Unscaled seconds at the start of each rotation state during which input is ignored.
	/// </summary>
	const float RotationPauseTime	= 0.8f;
	/// <summary>
	/// Unscaled seconds over which the time scale is lerped down to 0.05 in slowForRotation.
	/// </summary>
	const float timeToSlowDown		= 0.25f;
	
	public int requiredBikeID;					/// if this is not -1, this tutorial will only trigger when the bike with the proper ID is selected (the tutorial panel will still show if earlier default bike tutorial hasnt been viewed)
	public Transform endTutorialPoint;				/// if the gas bike tutorial goes on too long, end it if bike passes this position

	/// <summary>
	/// Rotation order: slowForRotation, then waitForNonPress only if gas is still held, then
	/// rotateBwd, rotateFwd, steadybike, endTutorial and back to none.
	/// </summary>
	enum TutorialState
	{
		none,
		speedTutorial,
		monitorSpeed,					/// waiting for gas press so we can show speed tutorial
		
		slowForRotation,
		waitForNonPress,
		rotateBwd,
		rotateFwd,
		steadybike,
		endTutorial,
	}
	
	/// <summary>
	/// Prompt currently on screen; null means there is nothing for the back button or a crash to
	/// close.
	/// </summary>
	UIQuestionCharacter.Question question;
	/// <summary>
	/// Static, so the current step is shared by all instances and outlives any one of them.
	/// </summary>
	static TutorialState tutorialState = TutorialState.none;
	/// <summary>
	/// Zeroed by SetState; advanced with unscaled time in the rotation states and scaled time in
	/// the speed states.
	/// </summary>
	float timeInState = 0.0f;
	
	/// <summary>
	/// Countdown in scaled seconds; when it crosses zero Update applies the 0.6 fade, and zero
	/// means nothing is pending.
	/// </summary>
	float setFadeInTime = 0.0f;
	float startTutorialTimeScale;
	
	/// <summary>
	/// Lets the keep-going prompt appear at most once per rotation step.
	/// </summary>
	bool shownSecondMessage 		= false;
	/// <summary>
	/// Set when the taught button actually turned the copy; read after the spin stops to decide on
	/// the keep-going prompt.
	/// </summary>
	bool correctBtnPressed 			= false;
	bool shownTutorial 				= false;
	/// <summary>
	/// While true, CanWatchTutorial returns false so the silver tip is not covered by a tutorial.
	/// </summary>
	bool showingSilverHelp			= false;
	
	/// <summary>
	/// monitorSpeed is left out because in it the player is riding normally while the code only
	/// watches for the bike to stop.
	/// </summary>
	public static bool IsInTutorial
	{
		get
		{
			return tutorialState != TutorialState.none && tutorialState != TutorialState.monitorSpeed;
		}
	}
	
	/// <summary>
	/// The setter writes only when given true, so assigning false leaves a stored watched flag
	/// unchanged.
	/// </summary>
	public static bool SpeedTutorialWatched
	{
		get
		{
			return TDPlayerPrefs.GetInt("SpeedTutorialWatched", 0) == 1;
		}
		set
		{
			if(value == true)
				TDPlayerPrefs.SetInt("SpeedTutorialWatched", 1, TDPlayerPrefsSyncType.Largest);
		}
	}
	
	public static bool RotationTutorialWatched
	{
		get
		{
			return TDPlayerPrefs.GetInt("RotationTutorialWatched", 0) == 1;
		}
		set
		{
			if(value == true)
				TDPlayerPrefs.SetInt("RotationTutorialWatched", 1, TDPlayerPrefsSyncType.Largest);
		}
	}
	
	/// <summary>
	/// Subscribing here and removing the same handlers in OnDestroy keeps the static events from
	/// calling into a destroyed instance.
	/// </summary>
	void Awake()
	{
		EKGameState.onRestart2 += SetupTutorial;
		EKGameState.onCrash += Crashed;
		EKGameState.onQuit += Quit;
	}
	
	void OnDestroy()
	{
		EKGameState.onRestart2 -= SetupTutorial;
		EKGameState.onCrash -= Crashed;
		EKGameState.onQuit -= Quit;
	}
	
	/// <summary>
	/// A requiredBikeID of -1 lets the tutorial run on any bike; otherwise the selected bike must
	/// match.
	/// </summary>
	public bool CanWatchTutorial()
	{
		if(showingSilverHelp == true)
			return false;
		if(requiredBikeID == -1 || requiredBikeID == EKBikeMgr.SelectedBikeID)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// The silver check runs first because CanWatchTutorial reads its result; the copy is only
	/// built or refreshed when the tutorial may run.
	/// </summary>
	void SetupTutorial()
	{
		showingSilverHelp = ShouldShowSilverTip();
		
		if(CanWatchTutorial() == true)
			CreatePridevelCopy();
		
		setFadeInTime = 0.0f;
		waitingToQuit = false;
	}
	
	/// <summary>
	/// A crash during the speed prompt closes it and clears the fade; a crash while monitoring just
	/// stops monitoring, and other states are left alone.
	/// </summary>
	void Crashed(Vector2 crashPos, int crashedBikeID)
	{
		if(tutorialState == TutorialState.speedTutorial)
		{
			if(question != null)
			{
				EKTutorialFade.SetFade(0f);
				UtilsHistory.GoBack();
				question = null;
				SetState(TutorialState.none);
			}
		}
		else if(tutorialState == TutorialState.monitorSpeed)
		{
			SetState(TutorialState.none);
		}
		
		
		setFadeInTime = 0f;
	}
	
	void Quit()
	{
		// The rider's transforms are restored before the state is reset, because the restore needs
		// tmpParent and pridevelCopyParent still in place.
		RestorePridevelAfterTutorial();							/// if we quit during the tutorial, fix transforms here
		SetState(TutorialState.none);
		EKTutorialFade.SetFade(0f);
		setFadeInTime = 0f;
	}
	
	/// <summary>
	/// Also called by Update when the delayed fade countdown runs out.
	/// </summary>
	public static void SetTutorialFade()
	{
		EKTutorialFade.SetFade(0.6f);
	}
	
	public void PlaySpeedTutorial()
	{		
		if(tutorialState != TutorialState.speedTutorial)
		{
			// The fade is set now and applied again 0.1 s later through Update's countdown.
			setFadeInTime = 0.1f;

			EKTutorialFade.SetFade(0.6f);
			// The pad wording is chosen when the device has no touch support or no touch has been
			// seen yet.
			if(UnityEngine.Input.touchSupported == false || Renrivan.SingletonMonoBehaviour<Renrivan.UIInputType>.Instance.hadTouch == false)
				question = UIQuestionCharacter.AskTutorial(Language.Get ("SpeedControlsPad"), new UIQuestionCharacter.QuestionCallBack(SpeedQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.speedAnim, false);
			else
				question = UIQuestionCharacter.AskTutorial(Language.Get ("SpeedControls"), new UIQuestionCharacter.QuestionCallBack(SpeedQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.speedAnim, false);
			
			// HUD buttons are disabled, accelerate pulses and the timer pauses;
			// SpeedQuestionCallback reverses all three.
			FEHUD.Instance.SetHUDButtonsActive(false);
			FEHUD.Instance.PulseAccelerateRotFwd(true);
			
			FEHUD.Instance.PauseHUDTimer(true);
			
			SetState(TutorialState.speedTutorial);
			RenrivanMetrics.LogEvent("tutorial_speed_controls");
		}
	}
	
	public void PlayRotationTutorial()
	{
		if(tutorialState != TutorialState.rotateBwd)
		{
			// Turned on because the time scale is about to drop to 0.05; endTutorial turns it back
			// off.
			UtilsHistory.UseRealTime = true;
			if(UnityEngine.Input.touchSupported == false || Renrivan.SingletonMonoBehaviour<Renrivan.UIInputType>.Instance.hadTouch == false)
				question = UIQuestionCharacter.AskTutorial(Language.Get("RotationControls1Pad"), new UIQuestionCharacter.QuestionCallBack(RotationQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.rotationAnim1, false);
			else
				question = UIQuestionCharacter.AskTutorial(Language.Get("RotationControls1"), new UIQuestionCharacter.QuestionCallBack(RotationQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.rotationAnim1, false);
			
			FEHUD.Instance.SetHUDButtonsActive(false);
			FEHUD.Instance.ShowBrakeRotBwd(false);
			FEHUD.Instance.PulseAccelerateRotFwd(true);
			
			EKGame.Pridevel.StopPridevelForTutorial();
			EKFollowMan.Instance.Paused(true);
			
			FEHUD.Instance.PauseHUDTimer(true);
			
			SetState(TutorialState.slowForRotation);
			rotationSpeed 			= 0.0f;
			totalRotation 			= 0.0f;
			// The current time scale is saved so the slowdown in Update lerps from it rather than
			// from 1, and so the end of the tutorial can put it back.
			startTutorialTimeScale 	= Time.timeScale;
			
			RenrivanMetrics.LogEvent("tutorial_rotation_controls");
		}
	}
	
	/// <summary>
	/// Marks the tutorial watched and restores the HUD; if the back button was pressed during the
	/// tutorial, the game quits once the prompt has closed.
	/// </summary>
	public void SpeedQuestionCallback(int answer)
	{
		SpeedTutorialWatched = true;
		FEHUD.Instance.SetHUDButtonsActive(true);
		FEHUD.Instance.PulseAccelerateRotFwd(false);
		
		FEHUD.Instance.PauseHUDTimer(false);
		
		if(waitingToQuit == true)
		{
			waitingToQuit = false;
			EKGame.Quit(true, false);
		}
	}
	
	/// <summary>
	/// Set by the back button in Update, consumed by the question callbacks, and cleared by
	/// SetupTutorial on restart.
	/// </summary>
	static bool waitingToQuit = false;
	/// <summary>
	/// Acts only on a pending quit; the normal rotation steps close their prompts from
	/// HandleRotation with UtilsHistory.GoBack.
	/// </summary>
	public void RotationQuestionCallback(int answer)
	{
		if(waitingToQuit == true)
		{
			FEHUD.Instance.SetHUDButtonsActive(true);
			FEHUD.Instance.PulseAccelerateRotFwd(false);
			FEHUD.Instance.PulseBrakeRotBwd(false);
			
			FEHUD.Instance.ShowAccelerateRotFwd(true);
			FEHUD.Instance.ShowBrakeRotBwd(true);
			FEHUD.Instance.PauseHUDTimer(false);
			
			SetState(TutorialState.none);
			waitingToQuit = false;
			EKGame.Quit(true, false);
		}
	}
	
	/// <summary>
	/// Signed spin of the copy in degrees per unscaled second, positive while the accelerate side
	/// is held; totalRotation sums degrees turned within the current step.
	/// </summary>
	float rotationSpeed = 0.0f;
	float totalRotation = 0.0f;
	
	/// <summary>
	/// dir is +1 for the accelerate side, -1 for the brake side and 0 for neither.
	/// </summary>
	void HandleRotation(float dir, float deltaTime)
	{
		// In rotation
		if(dir > 0 && tutorialState == TutorialState.rotateFwd || dir < 0 && tutorialState == TutorialState.rotateBwd)
			dir = 0;
		
		// Input in the wrong direction was zeroed above, so in rotateBwd only accelerate spins the
		// copy and in rotateFwd only brake does.
		if(dir != 0)
		{
			// Example: deltaTime 0.02 and dir 1 give 2.4; if the copy spins at -100, the reverse
			// boost makes the change 8.4.
			float rotDeltaSpeed = deltaTime * increaseRotSpeed * dir;
			if((dir * rotationSpeed) < 0)
				rotationSpeed += rotDeltaSpeed * reverseRotateBoost;
			else
				rotationSpeed += rotDeltaSpeed;

			rotationSpeed = Mathf.Clamp(rotationSpeed, -maxRotationSpeed, maxRotationSpeed);
		}
		else
		{
			// Example: 0.02 * 120 * 0.15 = 0.036 deg/s per frame; Max and Min stop at zero so
			// decay never flips the sign.
			float slowAmt = deltaTime * increaseRotSpeed;
			slowAmt *= slowRotateBoost;
			if(rotationSpeed > 0)
				rotationSpeed = Mathf.Max(rotationSpeed - slowAmt, 0f);
			else if(rotationSpeed < 0)
				rotationSpeed = Mathf.Min(rotationSpeed + slowAmt, 0f);
		}
	
		float degToRot = 0f;
		// degToRot stays zero when nothing turns, which the step checks below read as the spin
		// having stopped.
		if(pridevelCopyParent != null && rotationSpeed != 0f && tutorialState != TutorialState.endTutorial)
		{
			degToRot = rotationSpeed * deltaTime;
			pridevelCopyParent.transform.Rotate(new Vector3(0f,0f,1f), degToRot, Space.World);
		}
		
		switch(tutorialState)
		{
			case TutorialState.rotateBwd:
				if(AccRotateCCWHeld() == true && degToRot > 0f)
					correctBtnPressed = true;
				
				// Only positive turning counts, so drift in the other direction never subtracts
				// progress.
				if(degToRot > 0f)
					totalRotation += degToRot;
				
				// At 45 degrees the prompt closes, HUD emphasis moves from accelerate to brake,
				// the next prompt opens and the state becomes rotateFwd.
				if(Mathf.Abs(totalRotation) >= minBwdRotation)
				{
					UtilsHistory.GoBack();
					totalRotation = 0f;
					FEHUD.Instance.PulseAccelerateRotFwd(false);
					FEHUD.Instance.ShowAccelerateRotFwd(false);
					FEHUD.Instance.ShowBrakeRotBwd(true);
					FEHUD.Instance.PulseBrakeRotBwd(true);
					
					if(UnityEngine.Input.touchSupported == false || Renrivan.SingletonMonoBehaviour<Renrivan.UIInputType>.Instance.hadTouch == false)
						question = UIQuestionCharacter.AskTutorial(Language.Get("RotationControls2Pad"), new UIQuestionCharacter.QuestionCallBack(RotationQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.rotationAnim2, false);
					else
						question = UIQuestionCharacter.AskTutorial(Language.Get("RotationControls2"), new UIQuestionCharacter.QuestionCallBack(RotationQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.rotationAnim2, false);
					
					shownSecondMessage = false;
					correctBtnPressed = false;
					SetState(TutorialState.rotateFwd);
				}
				else if(degToRot == 0f && correctBtnPressed == true && shownSecondMessage == false)
				{
					// Shown when the spin has decayed to zero after a correct press but before 45
					// degrees.
					if(question != null)
					{
						UtilsHistory.GoBack();
						question = UIQuestionCharacter.AskTutorial(Language.Get("TutorialKeepGoing"), new UIQuestionCharacter.QuestionCallBack(RotationQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.rotationAnim1, false);
					}
					
					shownSecondMessage = true;
					correctBtnPressed = false;
				}
				
				break;
			case TutorialState.rotateFwd:
				if(BrakeRotateCWHeld() == true && degToRot < 0f)
					correctBtnPressed = true;
				
				// Only negative turning is added, so totalRotation grows negative and is compared
				// through Mathf.Abs.
				if(degToRot < 0)
					totalRotation += degToRot;
				
				bool skipFwdRotate = false;
				// Target angle derived from the real bike body: with a body z of 10 it is 340; a
				// copy at 300 is 40 degrees off, under 80, so the step cannot finish yet.
				float pridevelWorldRot = (350f - EKGame.Pridevel.Bike.bikeBody.transform.rotation.eulerAngles.z);
				if(Mathf.Abs(Mathf.DeltaAngle(pridevelCopyParent.transform.rotation.eulerAngles.z, pridevelWorldRot)) < 80f)
				{
					skipFwdRotate = true;
				}
				
				if(skipFwdRotate == false && Mathf.Abs(totalRotation) >= minFwdRotation)
				{
					UtilsHistory.GoBack();
					totalRotation = 0f;
					FEHUD.Instance.ShowAccelerateRotFwd(true);
					FEHUD.Instance.PulseBrakeRotBwd(false);
					if(UnityEngine.Input.touchSupported == false || Renrivan.SingletonMonoBehaviour<Renrivan.UIInputType>.Instance.hadTouch == false)
						question = UIQuestionCharacter.AskTutorial(Language.Get("RotationControls3Pad"), new UIQuestionCharacter.QuestionCallBack(RotationQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.rotationAnim3, false);
					else
						question = UIQuestionCharacter.AskTutorial(Language.Get("RotationControls3"), new UIQuestionCharacter.QuestionCallBack(RotationQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.rotationAnim3, false);
					
					
					SetState(TutorialState.steadybike);
				}
				else if(degToRot == 0f && correctBtnPressed == true && shownSecondMessage == false)
				{
					if(question != null)
					{
						UtilsHistory.GoBack();
						question = UIQuestionCharacter.AskTutorial(Language.Get("TutorialKeepGoing"), new UIQuestionCharacter.QuestionCallBack(RotationQuestionCallback), UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.rotationAnim2, false);
					}
					
					shownSecondMessage = true;
					correctBtnPressed = false;
				}
				
				break;
			case TutorialState.steadybike:
				// Turning in either direction counts here, since the player may need to correct
				// both ways.
				totalRotation += Mathf.Abs(degToRot);
				
				float pridevelWorldSteadyRot = (350f - EKGame.Pridevel.Bike.bikeBody.transform.rotation.eulerAngles.z);
				// Ends when the copy is within 40 degrees of the target, spins slower than 10
				// deg/s, has turned over 60 degrees in this step and the step is over 0.5 s old.
				if( Mathf.Abs( Mathf.DeltaAngle(pridevelCopyParent.transform.rotation.eulerAngles.z, pridevelWorldSteadyRot ) ) < 40f &&
					Mathf.Abs(rotationSpeed) < 10f &&
					totalRotation > 60f &&
					timeInState > 0.5f
				)
				{
					// Zeroed so no leftover spin remains; HandleRotation also stops turning the
					// copy in endTutorial.
					rotationSpeed 	= 0f;
					totalRotation 	= 0f;
					SetState(TutorialState.endTutorial);
				}	
				
				break;
			case TutorialState.endTutorial:
				// The rider is restored before SetState(none), and the restore also puts the saved
				// time scale back.
				if(timeInState >= 0.1f)
				{
					UtilsHistory.GoBack();
						
					RestorePridevelAfterTutorial();
					
					SetState(TutorialState.none);
					
					EKTutorialFade.SetFade(0f);
						
					FEHUD.Instance.SetHUDButtonsActive(true);
					EKFollowMan.Instance.Paused(false);
					FEHUD.Instance.PauseHUDTimer(false);
					EKGame.Pridevel.ResumePridevelForTutrial();
					RotationTutorialWatched = true;
					UtilsHistory.UseRealTime = false;
					
					shownTutorial = true;
					
				}
				break;
		}
		
	}
	
	/// <summary>
	/// Holder for the real rider during the rotation tutorial; non-null means the rider is
	/// currently reparented, which RestorePridevelAfterTutorial relies on.
	/// </summary>
	GameObject tmpParent 					= null;
	Transform defaultPridevelParent 			= null;
	
	/// <summary>
	/// tmpParent is placed at the bike body so that turning it later swings the rider around that
	/// point; the copy is then posed to match and tmpParent is hidden.
	/// </summary>
	public void SetupPridevelForTutorial()
	{
		if(tmpParent == null)
			tmpParent = new GameObject("tmpParent");
		
		tmpParent.transform.position = EKGame.Pridevel.Bike.bikeBody.transform.position;
		tmpParent.transform.parent = tmpParent.transform.root;
		
		// Saved so the rider can be returned to its usual parent afterwards.
		defaultPridevelParent = EKIxroTro.PridevelGo.transform.parent;
		EKIxroTro.PridevelGo.transform.parent = tmpParent.transform;
		
		if(pridevelCopyParent == null)
			pridevelCopyParent = new GameObject("pridevelCopyParent");
		
		pridevelCopyParent.transform.parent = pridevelCopyParent.transform.root;
		
		pridevelCopy.gameObject.transform.parent = pridevelCopyParent.transform;
		
		pridevelCopyParent.SetActive(true);
		pridevelCopy.gameObject.SetActive(true);
		// Must run before tmpParent is deactivated, because GetComponentInChildren skips inactive
		// objects by default.
		MimicPridevel(tmpParent.transform, pridevelCopyParent.transform);	
		
		tmpParent.SetActive(false);
		totalRotation = 0f;
	}
	
	/// <summary>
	/// Second rider built on restart and shown only during the rotation tutorial;
	/// pridevelCopyParent is what HandleRotation turns.
	/// </summary>
	EKIxroTro pridevelCopy;
	GameObject pridevelCopyParent;
	
	/// <summary>
	/// The first call creates the copy from the selected bike and outfit; later calls only compare
	/// the outfit ID and rebuild the outfit when it differs.
	/// </summary>
	void CreatePridevelCopy()
	{
		if(pridevelCopy == null)
		{
			// Created under the same parent as the real rider.
			pridevelCopy = EKIxroTro.Create(EKBikeMgr.SelectedBikeID, EKOutfitMgr.CurSelectedOutfitID, EKIxroTro.PridevelGo.transform.parent);
			pridevelCopy.Man.IsInGameBike = false;
			pridevelCopy.Bike.IsInGameBike = false;
			
			// disable immediately
			pridevelCopy.gameObject.SetActive(false);								
			pridevelCopy.SetupPridevelForTutorial();
		}
		else
		{
			if(pridevelCopy.CurrentLoadedOutfitID != EKOutfitMgr.CurSelectedOutfitID)
			{
				pridevelCopy.ChangeOutfit(EKOutfitMgr.CurSelectedOutfitID);
				pridevelCopy.Man.IsInGameBike = false;
				pridevelCopy.Bike.IsInGameBike = false;
				
				// disable immediately
				pridevelCopy.gameObject.SetActive(false);								
				pridevelCopy.SetupPridevelForTutorial();
			}
			
			// Kept hidden until SetupPridevelForTutorial shows it.
			pridevelCopy.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// With tmpParent null there is nothing to restore, so calling this from Quit outside the
	/// tutorial does nothing.
	/// </summary>
	public void RestorePridevelAfterTutorial()
	{
		if(tmpParent != null)
		{
			// The hidden real rider is turned by the shortest angle to match the copy, so play
			// resumes in the pose the player set, at the speed from before the slowdown.
			Time.timeScale = startTutorialTimeScale;
			// DeltaAngle takes the shortest way: tmpParent at 350 and the copy at 20 give 30, not
			// -330.
			float needRot = Mathf.DeltaAngle(tmpParent.transform.rotation.eulerAngles.z, pridevelCopyParent.transform.rotation.eulerAngles.z);
			tmpParent.transform.Rotate(new Vector3(0f,0f,1f), needRot);
			
			// Reparented before the destroy, since destroying tmpParent would also destroy the
			// rider as its child.
			EKIxroTro.PridevelGo.transform.parent = defaultPridevelParent;
			
			GameObject.Destroy(tmpParent);
			
			tmpParent = null;
			defaultPridevelParent = null;
			
			// The copy parent is hidden but kept for the next tutorial.
			pridevelCopyParent.SetActive(false);
		}
	}
	
	/// <summary>
	/// References are nulled so the next CreatePridevelCopy builds a new copy.
	/// </summary>
	void DestroyPridevelCopy()
	{
		if(pridevelCopy != null)
		{
			GameObject.Destroy(pridevelCopy);
			pridevelCopy = null;
			
			GameObject.Destroy(pridevelCopyParent);
			pridevelCopyParent = null;
		}
		
	}
	
	void Update()
	{
		// In tutorial back button
		if(IsInTutorial ||
			showingMedalTip) 
		{
			// The press is acted on only with a prompt open; waitingToQuit lets that prompt's
			// callback quit, and the flag is cleared either way so it is not handled twice.
			if(RenrivanBackShortcut.pressed == true)
			{
				if(question != null)
				{
					EKTutorialFade.SetFade(0f);
					waitingToQuit = true;
					UtilsHistory.GoBack();
					question = null;
					SetState(TutorialState.none);
				}
				RenrivanBackShortcut.pressed = false;
			}
		}
		
		if(setFadeInTime > 0f)
		{
			setFadeInTime -= Time.deltaTime;
			if(setFadeInTime <= 0f)
			{
				setFadeInTime = 0f;
				SetTutorialFade();
			}
		}
		
		if(tutorialState == TutorialState.slowForRotation)
		{
			// Unscaled time is used because the time scale is being lowered; after 0.125 s
			// progress is 0.5, halfway from the start scale to 0.05, and Lerp clamps past 1.
			timeInState += Time.unscaledDeltaTime;
			
			float slowDownProg = timeInState / timeToSlowDown;
			
			Time.timeScale = Mathf.Lerp(startTutorialTimeScale, 0.05f, slowDownProg);
			
			if(slowDownProg >= 1f)
			{
				EKTutorialFade.SetFade(0.6f);
				SetupPridevelForTutorial();
				// If gas is still held, the code waits for release so rotateBwd starts with no
				// button down.
				if(AccRotateCCWHeld() == false)
				{
					shownSecondMessage 	= false;
					correctBtnPressed 	= false;
					SetState(TutorialState.rotateBwd);
				}
				else
				{
					SetState(TutorialState.waitForNonPress);
				}
			}
		}
		else if(tutorialState == TutorialState.waitForNonPress)
		{
			if(AccRotateCCWHeld() == false)
			{
				shownSecondMessage 	= false;
				correctBtnPressed 	= false;
				SetState(TutorialState.rotateBwd);
			}
		}
		
		
		// endTutorial is included so its 0.1 s wait in HandleRotation keeps counting.
		if(tutorialState == TutorialState.rotateBwd ||
			tutorialState == TutorialState.rotateFwd ||
			tutorialState == TutorialState.steadybike || 
			tutorialState == TutorialState.endTutorial)
		{
			timeInState += Time.unscaledDeltaTime;
			float rotAmt = 0f;
			// Input is ignored for the first 0.8 s of each step, and brake wins when both are
			// held.
			if(timeInState <= RotationPauseTime)
				rotAmt = 0f;
			else
			if(BrakeRotateCWHeld())
				rotAmt = -1f;
			else if(AccRotateCCWHeld())
				rotAmt = 1f;
			
			// Unscaled time keeps the copy's spin at normal speed while the game runs at 0.05.
			HandleRotation(rotAmt, Time.unscaledDeltaTime);
		}
		else if(tutorialState == TutorialState.speedTutorial)
		{
			// The timer advances only while gas is held and is not reset on release, so 0.1 s of
			// holding in total dismisses the prompt.
			if(AccRotateCCWHeld())
			{
				timeInState += Time.deltaTime;
				if(timeInState >= 0.1f && question != null)
				{
					EKTutorialFade.SetFade(0f);
					UtilsHistory.GoBack();
					question = null;
					SetState(TutorialState.monitorSpeed);
				}
			}
		}
		else if(tutorialState == TutorialState.monitorSpeed)
		{
			timeInState += Time.deltaTime;
			// sqrMagnitude under 0.01 means speed under 0.1; the prompt returns only when the game
			// is not paused and input is enabled.
			if(EKGame.Pridevel.Bike.bikeBody.velocity.sqrMagnitude < 0.01f &&
				timeInState > 0.1f && 
				AccRotateCCWHeld() == false &&
				EKGameState.IsPaused() == false && 
				UtilsHistory.IsInputDisabled == false
			)
			{
				PlaySpeedTutorial();
			}
			else 
			if(EKGame.Pridevel.Bike.bikeBody.transform.position.x > endTutorialPoint.position.x)
			{
				SetState(TutorialState.none);
			}
		}
	}
	
	/// <summary>
	/// InvertHUDControls swaps which of gas and brake counts as each rotation direction;
	/// AccRotateCCWHeld is the mirror of this.
	/// </summary>
	bool BrakeRotateCWHeld()
	{
		if((EKControl.BrakeHeld && !FEHUD.InvertHUDControls) ||
			(EKControl.GasHeld && FEHUD.InvertHUDControls) )

			return true;
		return false;
	}
	
	bool AccRotateCCWHeld()
	{
		if((EKControl.GasHeld && !FEHUD.InvertHUDControls) ||
			(EKControl.BrakeHeld && FEHUD.InvertHUDControls) )
			return true;
		return false;
	}
	
	/// <summary>
	/// Every state change restarts timeInState from zero.
	/// </summary>
	void SetState(TutorialState newState)
	{
		tutorialState = newState;
		timeInState = 0f;
	}
	
	/// <summary>
	/// Copies the parent pose, then the bike and man bone trees, then the cape when the real rider
	/// has one, refreshing the copy's cape visual.
	/// </summary>
	void MimicPridevel(Transform pridevelGameParent, Transform pridevelCopyParent)
	{
		EKIxroTro pridevelGame = pridevelGameParent.GetComponentInChildren<EKIxroTro>();
		
		EKIxroTro pridevelCopy = pridevelCopyParent.GetComponentInChildren<EKIxroTro>();
		
		pridevelCopyParent.position = pridevelGameParent.position;
		pridevelCopyParent.rotation = pridevelGameParent.rotation;
		
		pridevelCopy.transform.position = pridevelGame.transform.position;
		pridevelCopy.transform.rotation = pridevelGame.transform.rotation;
		
		MimicPridevelBone(pridevelGame.Bike.transform, pridevelCopy.Bike.transform);
		MimicPridevelBone(pridevelGame.Man.transform, pridevelCopy.Man.transform);
		
		if(pridevelGame.Cape != null)
		{
			MimicPridevelBone(pridevelGame.Cape.transform, pridevelCopy.Cape.transform);
			pridevelCopy.Man.capeVisual.UpdateCape(true);
		}
		
	}
	
	/// <summary>
	/// Children with EKIgnoreBoneTransform are skipped without advancing copyIndex, so game
	/// children [A, Ignored, B] map onto copy children 0 and 1; the copy must hold the remaining
	/// children in the same order.
	/// </summary>
	void MimicPridevelBone(Transform pridevelGame, Transform pridevelCopy)
	{
		int copyIndex = 0;
		
		pridevelCopy.position = pridevelGame.position;
		pridevelCopy.rotation = pridevelGame.rotation;
		for(int i = 0; i < pridevelGame.transform.childCount; ++i)
		{
			Transform pridevelGameBone = pridevelGame.transform.GetChild(i);
			EKIgnoreBoneTransform pridevelGameIgnoreBone = pridevelGameBone.GetComponent<EKIgnoreBoneTransform>();
			
			if(pridevelGameIgnoreBone == null)
			{
				Transform pridevelCopyBone = pridevelCopy.transform.GetChild(copyIndex);
				MimicPridevelBone(pridevelGameBone, pridevelCopyBone);
				++copyIndex;
			}
		}
		
	}
	
	/// <summary>
	/// True only during the slowdown, when Update is writing Time.timeScale.
	/// </summary>
	public bool IsControllingTime()
	{
		if(tutorialState == TutorialState.slowForRotation)
			return true;
		return false;
	}
	
	/// <summary>
	/// Clears the flag that endTutorial sets, so ShownTutorial reports only the current level.
	/// </summary>
	public void LevelSetup()
	{
		shownTutorial = false;
	}
	
	public bool ShownTutorial
	{
		get
		{
			return shownTutorial;
		}
	}
	
	public static bool SilverTutorialWatched
	{
		get
		{
			return TDPlayerPrefs.GetInt("SilverTutorialWatched", 0) == 1;
		}
		set
		{
			if(value == true)
				TDPlayerPrefs.SetInt("SilverTutorialWatched", 1, TDPlayerPrefsSyncType.Largest);
		}
	}
	
	public static bool GoldTutorialWatched
	{
		get
		{
			return TDPlayerPrefs.GetInt("GoldTutorialWatched", 0) == 1;
		}
		set
		{
			if(value == true)
				TDPlayerPrefs.SetInt("GoldTutorialWatched", 1, TDPlayerPrefsSyncType.Largest);
		}
	}
	
	/// <summary>
	/// Shown only while the tip is unwatched and the current level has no trophy yet.
	/// </summary>
	public static bool ShouldShowSilverTip()
	{
		if(SilverTutorialWatched == false && LevelMgr.CurrentLevel.BestTrophy == LevelDef.Trophies.None)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// showingMedalTip keeps tips from stacking; HUD buttons and control stay off until
	/// SilverQuestionCallback.
	/// </summary>
	public static void ShowSilverTip()
	{
		if(showingMedalTip == false)
		{
			FEHUD.Instance.BringTrophyAheadOfPopUp();
			
			FEHUD.Instance.SetHUDButtonsActive(false);
			UIQuestionCharacter.Ask(Language.Get("SilverTrophyInfo"), UIQuestion.Ok,
		        UIQuestionCharacter.ButtonIcon.none, new UIQuestionCharacter.QuestionCallBack(SilverQuestionCallback),
		        UIQuestionCharacter.Character.mechanic, true, true);
			EKControl.allowControl = false;
			
			showingMedalTip = true;
		}
	}
	
	public static void SilverQuestionCallback(int answer)
	{
		FEHUD.Instance.RestoreTrophySorting();
		SilverTutorialWatched = true;
		FEHUD.Instance.SetHUDButtonsActive(true);
		
		// KLUDGE - shop can disable control from its popup
		EKControl.allowControl = true;
		showingMedalTip = false;
	}
	
	/// <summary>
	/// Shared by both tips, and also makes Update treat the back button as in a tutorial.
	/// </summary>
	static bool showingMedalTip = false;
	
	/// <summary>
	/// Example: a total time of 32.5 against a gold time of 30 gives 2.5, at least 1, so with
	/// silver as best trophy and a bike level under the gold requirement the tip shows.
	/// </summary>
	public static bool ShouldShowGoldTip()
	{
		if(GoldTutorialWatched == false)
		{
			float timeBeforeTrophy = FEHUD.Instance.time.TimeTotal - LevelMgr.CurrentLevel.GetTrophyTime(LevelDef.Trophies.Gold);
			if(LevelMgr.CurrentLevel.BestTrophy == LevelDef.Trophies.Silver &&
				timeBeforeTrophy >= 1f && 
				EKBikeMgr.SelectedBike.curStats.unlocksLevel < LevelMgr.CurrentLevel.RequiredLevelForTrophy(LevelDef.Trophies.Gold)
			)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Unlike the silver tip, this leaves the HUD buttons and control as they are.
	/// </summary>
	public static void ShowGoldTip()
	{
		if(showingMedalTip == false)
		{
			UIQuestionCharacter.Ask(Language.Get("TrophyGoldWarning"), UIQuestion.Ok,
		        UIQuestionCharacter.ButtonIcon.none, new UIQuestionCharacter.QuestionCallBack(GoldQuestionCallback),
		        UIQuestionCharacter.Character.mechanic, true, true);
			showingMedalTip = true;
		}
	}
	
	public static void GoldQuestionCallback(int answer)
	{
		GoldTutorialWatched = true;
		FESuccess.AfterThis();
		showingMedalTip = false;
	}
}
