/*
 * Runs the in-game HUD: Awake subscribes to game-state and checkpoint events (OnDestroy removes
 * them), and the handlers show or hide the top bar, HUD buttons, driving controls and power-up
 * button. Each piece moves through ShowComponent, which either snaps a transform between a shown
 * and a hidden local position or tweens it there, then TransitionFinished deactivates whatever
 * came to rest hidden. Button callbacks set accelerate and brake flags that other code polls, and
 * UpdateHUDControls fades between rotate and speed icons with a time-based delay. Restart picks
 * the next trophy target. Screen-transition offsets slide the HUD vertically. A persisted counter
 * makes the first power-up offer free.
 */
using UnityEngine;
using Renrivan;
using TDCommon;
using PowerTools;

public class FEHUD : UtilsMonoSceneSingleton<FEHUD>
{
    /// <summary>
    /// GetCoinTargetViewportSpace converts this transform's world position for callers.
    /// </summary>
    public Transform 	    coinTarget;
    /// <summary>
    /// ShowControls moves entries 0 and 1, so at least two are needed; TransitionFinished
    /// deactivates any entry resting at ctrlsHiddenVector.
    /// </summary>
    public Transform[] 	    controls;
	/// <summary>
	/// SetupRotateIcons activates either this set or invertedRotateIcons according to
	/// InvertHUDControls, and GetRotateIcons returns the same choice for fading.
	/// </summary>
	public TDQSprite9[]     rotateIcons;
	public TDQSprite9[]     invertedRotateIcons;
	/// <summary>
	/// Alpha is 1 while showingSpeedControls is set and 0 otherwise; the active rotate set gets the
	/// opposite alpha.
	/// </summary>
	public TDQSprite9[]     speedIcons;
	public FEHUDScore 	    hudScore;
	public FEHUDCoins 	    coins;
	public FEHUDTimer 	    time;
	public Transform 	    hudBar;
	public Transform 	    restartBtn;
	public Transform 	    pauseBtn;
	public Transform 	    quitBtn;
	public Transform	    powerUpBtn;
	public GameObject       accelerateButton;
    public GameObject       crashedRestartButton;
	/// <summary>
	/// Passed to gameCamTransition.UpdateCrop on every transition offset change.
	/// </summary>
	public Vector3 		    gameCamScrollOffset = new Vector3(2000.0f, 0.0f, 0.0f);
	public EKHUDFade 	    fade;
    public Transform        scaleAccelerate;
    public Transform        scaleBrake;
    public GameObject       timerTrophies;
    public GameObject       timerClock;
    public UIText           crashText;
    public UIText           powerUpCostText;
    public UIText           buyText;
    public GameObject       freeTextObj;
    public UIPulsateColor   powerUpBtnCol1;
    public UIPulsateColor   powerUpBtnCol2;

	/// <summary>
	/// Durations of the ShowTime tweens for the time and coin panels.
	/// </summary>
	public float 		    timeDuration = 0.5f;
	public float 		    coinsDuration = 0.5f;

    /// <summary>
    /// Zero means the multiplier has not been fetched yet, so powerUpCost fetches it on its next
    /// read.
    /// </summary>
    static public float powerUpMult = 0;
    /// <summary>
    /// Cost is the multiplier times basepowerUpCost, rounded; a multiplier of 1.5 gives
    /// RoundToInt(7500.0) = 7500. A fetched value of 0 leaves the field at zero, so it is fetched
    /// again on each read and the cost is 0.
    /// </summary>
    static public int powerUpCost
    {
        get
        {
            if (powerUpMult == 0)
            {
                powerUpMult = Insights.GetProjectFloat("Coins", "SuperMult", 1.0f);
            }
            return Mathf.RoundToInt(powerUpMult * basepowerUpCost);
        }
    }

	public const int 	   basepowerUpCost = 5000;

    /// <summary>
    /// Forwarded as the last argument of UpdateCrop in TransitionOffsetChanged.
    /// </summary>
    public bool gameCamScale;
    /// <summary>
    /// Set and cleared by the button callbacks; ShowControls clears both, so a press is not carried
    /// across a hide or show.
    /// </summary>
    private bool acceleratePressed = false;
    private bool brakePressed = false;
    /// <summary>
    /// Pause keeps this true while it hides the controls, so Resume knows to bring them back.
    /// </summary>
    private bool controlsVisible = false;
    private bool powerUpBtnVisible = false;
    
	public float 		   hudShowHideTweenSpeed = 0.25f;
    public GoEaseType      hudShowHideEaseType = GoEaseType.CubicInOut;
    /// <summary>
    /// Local position of hidden HUD-bar pieces; TransitionFinished compares x and y against it to
    /// decide what to deactivate.
    /// </summary>
    public Vector2         hudHiddenVector = new Vector2(0.0f, 350.0f);

	public float		   ctrlsShowHideTweenSpeed = 0.25f;
	public GoEaseType      ctrlsShowHideEaseType = GoEaseType.CubicInOut;
	/// <summary>
	/// Hidden position for the two controls and for the power-up button.
	/// </summary>
	private Vector2        ctrlsHiddenVector = new Vector2(0.0f, -1400.0f);
    
    /// <summary>
    /// One tween slot per component so ShowComponent can destroy a running tween before starting
    /// another on the same transform.
    /// </summary>
    private GoTween        hudBartween;
    private GoTween        controlsLefttween;
    private GoTween        controlsRighttween;
    private GoTween        restartBtntween;
    private GoTween        pauseBtnTween;
    private GoTween        quitBtnTween;
    private GoTween        powerUpBtnTween;
    /// <summary>
    /// Looked up by layer in Restart and OnEnter; Transition reads its camera, so one of them must
    /// run before any offset change.
    /// </summary>
    private UIScreenTransitionCamera ourCamera;
    /// <summary>
    /// Set in OnEnter and used by TransitionOffsetChanged, so OnEnter has to run before the first
    /// offset change.
    /// </summary>
    private UIScreenTransitionCamera gameCamTransition;
    /// <summary>
    /// Recorded in Awake; OnEnter restores it, and Transition offsets from it.
    /// </summary>
    private Vector3        defaultPos;
    private UIScreenTransition transition;
    private bool showingSpeedControls;
    /// <summary>
    /// Set by CrashFinished and cleared by Restart and RestoreCheckpoint; ShowHUD uses it to show
    /// either the pause button or the quit button.
    /// </summary>
    private bool crashed = false;
    /// <summary>
    /// Layout positions from Awake, recorded before OnEnter overrides their x on non-touch input.
    /// </summary>
    private Vector3     timeParentPos;
    private Vector3     coinsParentPos;
    public Sprite[]     trophySprites;
    public GameObject   timeParent;
    public GameObject   coinsParent;
    public GameObject   trophyParent;
    public TDQSprite9   trophy;
    public FEHUDTimer   trophyTimer;
    /// <summary>
    /// Set by InitLevel, so the first Restart after a level init hides the controls instantly;
    /// later restarts tween them out.
    /// </summary>
    private bool        waitingForRestart = false;
    
    public GameObject timeAnimate;
    public GameObject coinsAnimate;
    public GameObject trophyAnimate;
    public Transform timeDest;
    public Transform coinsDest;
    /// <summary>
    /// UpdateHUDControls needs this much accumulated time since its last icon switch before it
    /// switches again.
    /// </summary>
    public float minTimeNeededForStateChange = 0.5f;
    private float timeSinceLastStateChange = 0.0f;
    /// <summary>
    /// A differing grounded state must persist this long before the icons switch.
    /// </summary>
    public float minTimeBeforeStateChange = 0.1f;
    private float timeRequestingStateChange = 0.0f;

    public float scaleSpeed = 7.0f;
    /// <summary>
    /// Pulse amplitude: Update scales x and y between 1 - 0.1 and 1 + 0.1.
    /// </summary>
    const float maxScaleDiff = 0.1f;
    bool pulseAccelerateRotFwd = false;
    bool pulseBrakeRotBwd = false;
    
    #region END GAME VISIBILITY FIX
    public GameObject blueBarTrophyObj;
    public GameObject trophyObj;
    public GameObject shadowObj;
    public GameObject timeTextObj;
    
    /// <summary>
    /// Sorting layer and order saved by BringTrophyAheadOfPopUp and put back by
    /// RestoreTrophySorting.
    /// </summary>
    RestoreSorting restoreBlueBarTrophy;
    RestoreSorting restoreTrophy;
    RestoreSorting restoreShadow;
    RestoreSorting restoreTimeText;
    
    struct RestoreSorting
    { 
        public string layer;
        public int order;
    }
    #endregion

    public override void Init() { }

    /// <summary>
    /// Subscribed only when crashText is assigned.
    /// </summary>
    void OnCrashReason(string reason)
    {
        crashText.Text = reason;
    }
    
    void Awake()
    {
        timeParentPos = timeParent.transform.localPosition;
        coinsParentPos = coinsParent.transform.localPosition;
        
        // onEndRunGrounded gets two handlers: EndRun hides the controls and EndRunGround hides the
        // HUD buttons.
        EKGameState.onInitLevel += InitLevel;
        EKGameState.onPause += Pause;
        EKGameState.onRestart += Restart;
        LevelMarker.checkpointReached += Checkpoint;
        EKGameState.onStartRun += StartRun;
        EKGameState.onRunFinished += RunFinished;
        EKGameState.onEndRunGrounded += EndRun;
        EKGameState.onCrash += Crash;
        EKGameState.onCrashFinished += CrashFinished;
        EKGameState.onEndRunGrounded += EndRunGround;
        if (crashText)
        {
            EKGameState.onCrashReason += OnCrashReason;
            crashText.Text = string.Empty;
        }
        
        // The HUD starts hidden; controls and the power-up button snap out instantly, while
        // ShowHUD(false) tweens the bar.
        ShowControls(false, true);
        ShowPowerUpBtn(false, true);
        ShowHUD(false);
        
        defaultPos = transform.position;
        // Needs a UIScreenTransition on the same GameObject; its offset changes drive
        // TransitionOffsetChanged.
        transition = GetComponent<UIScreenTransition>();
        transition.onOffsetChanged += TransitionOffsetChanged;
    }
    
    void OnDestroy()
    {
        // Mirrors every subscription in Awake, including the conditional crash-reason one.
        EKGameState.onInitLevel -= InitLevel;
        EKGameState.onPause -= Pause;
        EKGameState.onRestart -= Restart;
        LevelMarker.checkpointReached -= Checkpoint;
        EKGameState.onStartRun -= StartRun;
        EKGameState.onRunFinished -= RunFinished;
        EKGameState.onEndRunGrounded -= EndRun;
        EKGameState.onCrash -= Crash;
        EKGameState.onCrashFinished -= CrashFinished;
        EKGameState.onEndRunGrounded -= EndRunGround;
        if (crashText)
        {
            EKGameState.onCrashReason -= OnCrashReason;
        }
    }
    
    /// <summary>
    /// Unity viewport coordinates, with the visible area spanning 0 to 1 on x and y, as seen by
    /// FECamera.
    /// </summary>
    public Vector3 GetCoinTargetViewportSpace()
    {
        Camera c = FECamera.GetCamera();
        return c.WorldToViewportPoint( coinTarget.position );
    }
    
    #region GameState events
    /// <summary>
    /// Pause hides everything instantly. ShowControls and ShowPowerUpBtn set their visibility flags
    /// to false, so the flags are set back to true afterwards for Resume. The power-up button is
    /// handled here only when the controls were visible.
    /// </summary>
    void Pause(bool pause)
    {
        if(pause)
        {
            ShowHUD(false, true);
            if(controlsVisible)
            {
                ShowControls(false, true);
                controlsVisible = true;
		        if(powerUpBtnVisible)
		        {
					ShowPowerUpBtn(false, true);
					powerUpBtnVisible = true;
		        }
            }
        }
		else
		{
			// Unpausing during a quit leaves the HUD hidden.
			if (!EKGameState.IsQuitting())
			{
				Resume();
			}
		}
    }
    
    /// <summary>
    /// The HUD and controls tween back in, while the power-up button snaps in.
    /// </summary>
    void Resume()
    {
        ShowHUD(true);
        if(controlsVisible)
        {
            ShowControls(true);
        	if(powerUpBtnVisible)
	        {
				ShowPowerUpBtn(true, true);
	        }
        }
    }
    
    /// <summary>
    /// Puts the panels that ShowTime tweens back at local zero and unit scale.
    /// </summary>
    void SetBarsBackToNormal()
    {
        timeAnimate.transform.localPosition = Vector3.zero;
        coinsAnimate.transform.localPosition = Vector3.zero;
        timeAnimate.transform.localScale = Vector3.one;
        coinsAnimate.transform.localScale = Vector3.one;
    }
    
    void InitLevel() 
    {
		waitingForRestart = true;
	}
    
    /// <summary>
    /// Resets the HUD for a new attempt: clears crash text, picks the icon set, hides controls and
    /// the power-up button, forces speed icons, and sets the trophy goal.
    /// </summary>
    void Restart() 
    {
        if(crashText)
        {
            crashText.Text = string.Empty;
        }
        
        SetupRotateIcons();
        
        SetBarsBackToNormal();
        // With the rider off the bike, ShowHUDBtns shows the crashed layout (restart and quit)
        // rather than pause and restart.
        ShowHUDBtns(true, true);
        ShowHUD(false);
        
 		if(waitingForRestart)
 		{
	        ShowControls(false, true);
			waitingForRestart = false;
		}
		else
		{
        	ShowControls(false, false);
		}

        ShowPowerUpBtn(false, true);
            
        // force skips the delay: showingSpeedControls becomes true and both timers reset.
        UpdateHUDControls(true, true);
        
        // Targets the trophy after the best one (the next enum value). With Gold the clock
        // replaces the trophy display and the target time is 0.
        LevelDef.Trophies besttrophy = LevelMgr.CurrentLevel.BestTrophy;
        bool hasGoldTrophy = besttrophy == LevelDef.Trophies.Gold;
        timerTrophies.SetActive(!hasGoldTrophy);
        timerClock.SetActive(hasGoldTrophy);

        fade.GrabColors();
        
        if (besttrophy != LevelDef.Trophies.Gold)
        {
            besttrophy = besttrophy + 1;
        }
        
        trophyTimer.targetTime = hasGoldTrophy ? 0 : LevelMgr.CurrentLevel.GetTrophyTime(besttrophy);
        // trophySprites is indexed by the enum value, so it needs an entry for every target that
        // can be reached.
        trophy.Sprite = trophySprites[(int)besttrophy];
        
        ourCamera = UIScreenTransitionCamera.GetCamera(gameObject.layer);
	    crashedRestartButton.SetActive(false);
	    scaleAccelerate.localScale = Vector3.one;
        scaleBrake.localScale = Vector3.one;
        
        crashed = false;
    }
   
    void Checkpoint()
    {
        time.Checkpoint();
    }
    
    /// <summary>
    /// Rolls the timer back to the last checkpoint and snaps the HUD buttons and controls back in.
    /// </summary>
    public void RestoreCheckpoint()
    {
        if(crashText)
        {
            crashText.Text = string.Empty;
        }
        time.RestoreCheckpoint();
        ShowHUDBtns(true, true);
        ShowControls(true, true);
        
        crashed = false;
    }

    /// <summary>
    /// Without touch input the time and coin panels move to fixed x positions; with touch they go
    /// back to the positions from Awake.
    /// </summary>
    public void OnEnter()
    {
        if(!Renrivan.SingletonMonoBehaviour<Renrivan.UIInputType>.Instance.hadTouch)
        {
            timeParent.transform.localPosition = new Vector3(-413, timeParentPos.y, timeParentPos.z);
            coinsParent.transform.localPosition = new Vector3(454, coinsParentPos.y, coinsParentPos.z);
        }
        else
        {
            timeParent.transform.localPosition = timeParentPos;
            coinsParent.transform.localPosition = coinsParentPos;
        }

        ourCamera = UIScreenTransitionCamera.GetCamera(gameObject.layer);
        
       	transform.position = defaultPos;
		SetBarsBackToNormal();
        gameCamTransition = EKGame.LevelFollowMan.GetComponent<UIScreenTransitionCamera>();
    }
    
    /// <summary>
    /// Shown position defaults to local zero.
    /// </summary>
    public void ShowComponent(Transform transform, ref GoTween tween, bool show, Vector2 hiddenPos, GoEaseType easeType, float duration = 0)
    {
        ShowComponent(transform, ref tween, show, hiddenPos, easeType, Vector2.zero, duration);
    }
    
    /// <summary>
    /// A non-positive duration snaps the transform and sets its active state to match show.
    /// Otherwise the object is activated so the tween is visible, and TransitionFinished cleans up
    /// at the end. The transform parameter hides the component's own transform property inside this
    /// method.
    /// </summary>
    public void ShowComponent(Transform transform, ref GoTween tween, bool show, Vector2 hiddenPos, GoEaseType easeType, Vector2 showPos, float duration = 0)
    {
        if(tween != null)
        {
            tween.destroy();
            tween = null;
        }
            
        if(duration <= 0.0f)
        {
            transform.localPosition = show ? showPos : hiddenPos;
            transform.gameObject.SetActive(show);
        }
        else
        {
            if(!show)
            {
                // Hiding something already inactive only moves it to the hidden position, with no
                // tween.
                if(!transform.gameObject.activeSelf)
                {
                    transform.localPosition = show ? showPos : hiddenPos;
                    return;
                }
            }
            transform.gameObject.SetActive(true);

            // The Vector2 targets become Vector3 with z = 0.
            tween = Go.to(transform, duration, new GoTweenConfig().localPosition(show ? showPos : hiddenPos, false).setEaseType(easeType).onComplete(TransitionFinished));
        }
    }

    /// <summary>
    /// Callback for every ShowComponent tween. It sets each listed object active unless its x and y
    /// equal the hidden position, whichever tween finished.
    /// </summary>
    public void TransitionFinished(AbstractGoTween tween)
    {
        for(int i = 0; i < controls.Length; ++i)
            controls[i].gameObject.SetActive((Vector2)controls[i].transform.localPosition != ctrlsHiddenVector);

        hudBar.gameObject.SetActive((Vector2)hudBar.transform.localPosition != hudHiddenVector);
        restartBtn.gameObject.SetActive((Vector2)restartBtn.transform.localPosition != hudHiddenVector);
        pauseBtn.gameObject.SetActive((Vector2)pauseBtn.transform.localPosition != hudHiddenVector);
        quitBtn.gameObject.SetActive((Vector2)quitBtn.transform.localPosition != hudHiddenVector);
    }
    
    /// <summary>
    /// Showing while the rider is off the bike gives the crashed layout; otherwise pause and
    /// restart follow show, and quit is hidden.
    /// </summary>
    public void ShowHUDBtns(bool show, bool immediate = false)
    {
        if (show && !EKGame.Pridevel.Man.OnBike)
        {
            ShowCrashedButtons(immediate);
        }
        else
        {
            ShowComponent(pauseBtn, ref pauseBtnTween, show, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
            ShowComponent(restartBtn, ref restartBtntween, show, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
            ShowComponent(quitBtn, ref quitBtnTween, false, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
        }
    }

    public void ShowCrashedButtons(bool immediate = false)
    {
        ShowComponent(pauseBtn, ref pauseBtnTween, false, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
        ShowComponent(restartBtn, ref restartBtntween, true, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
        ShowComponent(quitBtn, ref quitBtnTween, true, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
    }

    /// <summary>
    /// The flag is stored before the move so Pause and Resume see the intended state.
    /// </summary>
    public void ShowPowerUpBtn(bool show, bool immediate = false)
    {
    	powerUpBtnVisible = show;
        ShowComponent(powerUpBtn, ref powerUpBtnTween, show, ctrlsHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
    }
    
    /// <summary>
    /// The pause/quit choice depends on crashed, not on show. Without touch input the bar rests at
    /// (0, -30) instead of local zero.
    /// </summary>
    public void ShowHUD(bool show, bool immediate = false)
    {
        if(!crashed)
        {
            ShowComponent(pauseBtn, ref pauseBtnTween, true, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
            ShowComponent(quitBtn, ref quitBtnTween, false, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
        }
        else
        {
            ShowComponent(pauseBtn, ref pauseBtnTween, false, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
            ShowComponent(quitBtn, ref quitBtnTween, true, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
        }

        if(!Renrivan.SingletonMonoBehaviour<Renrivan.UIInputType>.Instance.hadTouch)
        {
            ShowComponent(hudBar, ref hudBartween, show, hudHiddenVector, hudShowHideEaseType, new Vector2(0.0f, -30.0f), immediate ? 0.0f : hudShowHideTweenSpeed);
        }
        else
        {
            ShowComponent(hudBar, ref hudBartween, show, hudHiddenVector, hudShowHideEaseType, immediate ? 0.0f : hudShowHideTweenSpeed);
        }

        if(show && EKTutorial.IsInTutorial)
            EKTutorial.SetTutorialFade();
    }
    
    /// <summary>
    /// After moving the controls, the first UIUser, if any, refreshes its buttons.
    /// </summary>
    private void ShowControls(bool show, bool immediate = false)
    {
        ShowComponent(controls[0], ref controlsLefttween, show, ctrlsHiddenVector, ctrlsShowHideEaseType, immediate ? 0.0f : ctrlsShowHideTweenSpeed);
        ShowComponent(controls[1], ref controlsRighttween, show, ctrlsHiddenVector, ctrlsShowHideEaseType, immediate ? 0.0f : ctrlsShowHideTweenSpeed);
        controlsVisible = show;
        accelerateButton.SetActive(show);
	    if(UIUser.users != null && UIUser.users.Count > 0)
	    {
	        UIUser.users[0].UpdateButtons(0);
	    }
        acceleratePressed = false;
        brakePressed = false;
    }
    
    /// <summary>
    /// Hiding snaps and showing tweens.
    /// </summary>
    private void ShowRestartBtn(bool show)
    {
        ShowComponent(restartBtn, ref restartBtntween, show, hudHiddenVector, hudShowHideEaseType, !show ? 0.0f : hudShowHideTweenSpeed);
    }
    
    private void StartRun(Vector2 startPos)
    {
        ShowStartHUD();
    }
    
    /// <summary>
    /// Blocks user control while the free power-up prompt applies.
    /// </summary>
    public bool ShouldAllowUserControl()
    {
        if(IsPowerUpAvailable() && OwedFreePowerUp())
            return false;
        
        return true;
    }
    
    /// <summary>
    /// Shows the HUD and controls, hides restart and, if asked, refreshes the power-up label. It
    /// shows either the free text with pulsing colours or the cost and buy text.
    /// </summary>
    public void ShowStartHUD(bool updatePowerUpBtn = true)
    {
        ShowHUD(true, false);
        ShowRestartBtn(false);
        ShowControls(true);
        
        if(updatePowerUpBtn)
        {
            if(OwedFreePowerUp())
            {
            	powerUpCostText.gameObject.SetActive(false);
            	buyText.gameObject.SetActive(false);
            	freeTextObj.SetActive(true);
            	powerUpBtnCol1.Animating= true;
                powerUpBtnCol2.Animating= true;
            }
            else
            {
	            powerUpCostText.gameObject.SetActive(true);
	            buyText.gameObject.SetActive(true);
	            freeTextObj.SetActive(false);
            	// A fixed rich-text prefix followed by the formatted powerUpCost.
            	powerUpCostText.Text = "<#00000000>_</color><space=40>" + Formatter.FormatNumber(powerUpCost);
            	buyText.Text = Language.Get("ButtonBuy");
	            powerUpBtnCol1.Animating = false;
                powerUpBtnCol2.Animating = false;
            }
        }
        
        // When a free power-up is owed, the tutorial question is asked and the controls and HUD
        // buttons are hidden again; the question callback sets EKControl.allowControl.
        if(IsPowerUpAvailable())
        {
            ShowPowerUpBtn(true, false);
        	if(OwedFreePowerUp())
        	{
                UIQuestionCharacter.AskTutorial(Language.Get("SuperStrengthHelp"),PowerUpQuestionCallback,UIQuestionCharacter.Character.mechanic, UITutorialAnimation.TutorialAnimType.none, true);
        		ShowControls(false);
        		ShowHUDBtns(false, true);
        	}
        }
    }
    
    /// <summary>
    /// Raising the counter makes OwedFreePowerUp false. ShowStartHUD(false) then keeps the labels
    /// and skips the prompt, because nothing is owed any more.
    /// </summary>
    public void UseFreePowerUp()
    {
        UtilsHistory.GoBack();
        TDPlayerPrefs.SetInt("FreeSuperStrengthsGiven", TDPlayerPrefs.GetInt("FreeSuperStrengthsGiven", 0) + 1, TDPlayerPrefsSyncType.Largest, 0);
        ShowStartHUD(false);
    }
    
    /// <summary>
    /// The answer is ignored; any answer re-enables control.
    /// </summary>
    public void PowerUpQuestionCallback(int answer)
    {
    	EKControl.allowControl = true;
    }
    
    /// <summary>
    /// All four conditions must hold: the rider is not invincible, no level tutorial or silver tip
    /// is due, and the invincibility conditions are met.
    /// </summary>
    public bool IsPowerUpAvailable()
    {
    	if(!EKGame.Pridevel.Man.IsInvincible && !LevelMgr.CurrentLevelSetup.WillShowTutorial() && IsInvincibilityAvailable()
    		&& !EKTutorial.ShouldShowSilverTip())
        {
        	return true;
        }
        return false;
    }
    
    private bool IsInvincibilityAvailable()
    {
    	return EKPridevelStateAndScoring.InvincibilityConditionsMet;
    }
    
    /// <summary>
    /// Tweened hides, unlike the instant ones in Pause.
    /// </summary>
    public void PrepareForPopUp()
    {
        ShowControls(false);
        ShowHUD(false);
        ShowPowerUpBtn(false);
    }
    
    public int GetScore()
    {
        return hudScore.ScoreTotal;
    }

    public float GetTime()
    {
        return time.TimeTotal;
    }
    
    public int GetCollectedCoinsValue()
    {
        return coins.CoinTotal;
    }
    
    void EndRun(Vector2 endRunPos, int currentBikeID)
    {
        EndRun();
    }
    
    /// <summary>
    /// Hides the controls and shows the crashed restart button until CrashFinished or
    /// CrashedBtnRelease hides it.
    /// </summary>
    void Crash(Vector2 endRunPos, int currentBikeID)
    {
        EndRun();
        crashedRestartButton.SetActive(true);
    }

    /// <summary>
    /// From now on ShowHUD shows quit instead of pause.
    /// </summary>
    void CrashFinished()
    {
        crashed = true;
        crashedRestartButton.SetActive(false);
    }
    
    /// <summary>
    /// With no crashed target, the restart and quit layout tweens in; otherwise the HUD buttons are
    /// hidden.
    /// </summary>
    public void CrashedButtons()
    {
        if(FECrashed.GetCrashedTarget() == FECrashed.CrashedTarget.none)
        {
            ShowCrashedButtons(false);
        }
        else
        {
            ShowHUDBtns(false);
        }
    }
    
    void EndRun()
    {
        ShowControls(false);
    }
    
    void EndRunGround()
    {
        ShowHUDBtns(false);
    }
    
    public void EndRunStuck()
    {
        ShowHUDBtns(true);
    }
    
    void RunFinished(bool success, bool newPB)
    {
        ShowControls(false);
    }
    
    #endregion
    
    #region Fe Timer
    /// <summary>
    /// Once the timer runs, the restart button tweens in and the power-up button tweens out.
    /// </summary>
    public void StartTimer()
    {
        time.StartTimer();
        ShowRestartBtn(true);
		ShowPowerUpBtn(false);
    }
    #endregion
    
    #region Button events
    public void OnBrakeDown()
    {
        brakePressed = true;
    }
    
    public void OnBrakeUp()
    {
        brakePressed = false;
    }
    
    public void OnAccelerateDown()
    {
        acceleratePressed = true;
    }
    
    public void OnAccelerateUp()
    {
        acceleratePressed = false;
    }
    
    public bool BrakePressed()
    {
        return brakePressed;
    }
    
    public bool AcceleratePressed()
    {
        return acceleratePressed;
    }
    #endregion
  
    /// <summary>
    /// These tweens move world position and scale and are not stored in a tween slot, so
    /// ShowComponent cannot cancel them; SetBarsBackToNormal undoes their effect.
    /// </summary>
    public void ShowTime()
    {
        Go.to(timeAnimate.transform, timeDuration, new GoTweenConfig().position(timeDest.transform.position, false).setEaseType(GoEaseType.QuartInOut) );
        Go.to(coinsAnimate.transform, coinsDuration, new GoTweenConfig().position(coinsDest.transform.position, false).setEaseType(GoEaseType.QuartInOut) );
        Go.to(timeAnimate.transform, timeDuration, new GoTweenConfig().scale(timeDest.transform.localScale, false).setEaseType(GoEaseType.QuartInOut) );
        Go.to(coinsAnimate.transform, coinsDuration, new GoTweenConfig().scale(coinsDest.transform.localScale, false).setEaseType(GoEaseType.QuartInOut) );
    }

    /// <summary>
    /// The background is visible whenever the HUD is offset by a transition.
    /// </summary>
    void UpdateBGVisibility(float offset)
    {
        EKBackground.SetVisible(offset != 0.0f);
    }

    /// <summary>
    /// Moves the HUD up by ratio times the full view height (orthographicSize * 2 along the
    /// camera's up); with orthographicSize 5 and ratio 0.5 that is 5 units.
    /// </summary>
    public void Transition(float ratio)
    {
        Vector3 up = Vector3.zero;
        Camera c = ourCamera.TheCamera;
        up = c.orthographicSize * 2.0f * c.transform.up;
        
        Vector3 newPos = defaultPos;
        newPos += up * ratio;
        transform.position = newPos;
        
        UpdateBGVisibility(ratio);
    }
    
    /// <summary>
    /// Any non-zero offset pauses the level follow. The crop uses -|offset| so both transition
    /// directions crop the same way.
    /// </summary>
    public void TransitionOffsetChanged(float offset, UIScreenTransition st)
    {
        UpdateBGVisibility(offset);
        EKGame.LevelFollowMan.Paused(offset != 0.0f);
        Transition(offset);
        gameCamTransition.UpdateCrop(-Mathf.Abs(offset), gameCamScrollOffset, gameCamScale);
    }
    
    /// <summary>
    /// Called per frame with the grounded state. With the defaults, after a switch the icons wait
    /// at least 0.5 s, and a new state must hold for 0.1 s of frames before switching. Returning to
    /// the current state resets that 0.1 s count. The colours are reapplied on every call.
    /// </summary>
    public void UpdateHUDControls(bool isGrounded, bool force = false)
    {
        if (timeSinceLastStateChange < minTimeNeededForStateChange)
        {
            timeSinceLastStateChange += Time.deltaTime;
        }

        if (showingSpeedControls != isGrounded)
        {
            if (timeRequestingStateChange < minTimeBeforeStateChange)
            {
                timeRequestingStateChange += Time.deltaTime;
            }
        }
        else
        {
            timeRequestingStateChange = 0;
        }

        if (force || (showingSpeedControls != isGrounded && timeSinceLastStateChange >= minTimeNeededForStateChange && timeRequestingStateChange >= minTimeBeforeStateChange))
        {
            showingSpeedControls = isGrounded;
            timeSinceLastStateChange = 0;
            timeRequestingStateChange = 0;
        }

        TDQSprite9[] a = GetRotateIcons();

        // modulate colors of controls
        if (showingSpeedControls)
        {
            for (int i = 0; i < a.Length; ++i)
                a[i].Color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            for (int i = 0; i < speedIcons.Length; ++i)
                speedIcons[i].Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else
        {
            for (int i = 0; i < a.Length; ++i)
                a[i].Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            for (int i = 0; i < speedIcons.Length; ++i)
                speedIcons[i].Color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
    }
    
    TDQSprite9[] GetRotateIcons()
    {
        // Stored as 1 or 0; any stored value other than 1 reads as not inverted.
        if (InvertHUDControls)
        {
            return invertedRotateIcons;
        }
        return rotateIcons;
    }
    
    void SetupRotateIcons()
    {
        for (int i = 0; i < rotateIcons.Length; ++i)
            rotateIcons[i].gameObject.SetActive(!InvertHUDControls);

        for (int i = 0; i < invertedRotateIcons.Length; ++i)
            invertedRotateIcons[i].gameObject.SetActive(InvertHUDControls);
    }
    
    public static bool InvertHUDControls
    {
        get { return TDPlayerPrefs.GetInt("RotationControls", 0) == 1; }
        set
        {
            if (value)
            {
                TDPlayerPrefs.SetInt("RotationControls", 1, TDPlayerPrefsSyncType.MostRecent, 0);
            }
            else
            {
                TDPlayerPrefs.SetInt("RotationControls", 0, TDPlayerPrefsSyncType.MostRecent, 0);
            }
        }
    }
	/// <summary>
	/// Hides the crashed restart button and advances the game state through
	/// EKGameState.CrashFinished.
	/// </summary>
	public void CrashedBtnRelease()
	{
        crashedRestartButton.SetActive(false);
	    EKGameState.CrashFinished();
	}
	
	/// <summary>
	/// Enables or disables only the BoxColliders on pause and restart, leaving visibility alone; a
	/// button without one is skipped.
	/// </summary>
	public void SetHUDButtonsActive(bool active)
	{
		BoxCollider bC = pauseBtn.GetComponent<BoxCollider>();
		if(bC != null)
		{
			bC.enabled = active;
		}
		bC = restartBtn.GetComponent<BoxCollider>();
		if(bC != null)
		{
			bC.enabled = active;
		}
	}
	
	#region Pulse Accelerate Button
	/// <summary>
	/// Turning the pulse off snaps the scale back to 1.
	/// </summary>
	public void PulseAccelerateRotFwd(bool pulse)
	{
		pulseAccelerateRotFwd = pulse;
		if (!pulse)
        {
			scaleAccelerate.localScale = Vector3.one;
        }
	}
	
	/// <summary>
	/// The argument goes straight to SetActive, so true makes the button active.
	/// </summary>
	public void ShowAccelerateRotFwd(bool hide)
	{
		scaleAccelerate.gameObject.SetActive(hide);
	}
	#endregion
	
	#region Pulse Brake Button
	public void PulseBrakeRotBwd(bool pulse)
	{
		pulseBrakeRotBwd = pulse;
		if (!pulse)
        {
			scaleBrake.localScale = Vector3.one;
        }
	}
	
	public void ShowBrakeRotBwd(bool hide)
	{
		scaleBrake.gameObject.SetActive(hide);
	}
	#endregion
	
	#region Update
    /// <summary>
    /// Scale follows 1 + sin(scaleSpeed * t) * 0.1 on x and y, with z kept at 1. With scaleSpeed 7
    /// one cycle is about 0.9 s. Real time makes it ignore timeScale, and both buttons share a
    /// phase. With pulsing off but scale not 1, the scale keeps following the sine until it crosses
    /// 1, then snaps.
    /// </summary>
    void Update()
    {
		if (pulseAccelerateRotFwd || scaleAccelerate.localScale.x != 1.0f)
        {
			float prevScale = scaleAccelerate.localScale.x;
            scaleAccelerate.localScale = Vector3.one + Mathf.Sin(scaleSpeed * Time.realtimeSinceStartup) * new Vector3(maxScaleDiff, maxScaleDiff, 0.0f);
			if (!pulseAccelerateRotFwd)
			{
				// if prevscale was 1 then it doesn't get here
				// values below 1 and reaching above 1 means we are down the sine wave to 1
				if ((prevScale < 1.0f && scaleAccelerate.localScale.x > 1.0f) || (prevScale > 1.0f && scaleAccelerate.localScale.x < 1.0f))
                {
					scaleAccelerate.localScale = Vector3.one;
                }
			}
        }

        if (pulseBrakeRotBwd || scaleBrake.localScale.x != 1.0f)
        {
			float prevScale = scaleBrake.localScale.x;
            scaleBrake.localScale = Vector3.one + Mathf.Sin(scaleSpeed * Time.realtimeSinceStartup) * new Vector3(maxScaleDiff, maxScaleDiff, 0.0f);
			if (!pulseBrakeRotBwd)
			{
				// if prevscale was 1 then it doesn't get here
				// values below 1 and reaching above 1 means we are down the sine wave to 1
				if ((prevScale < 1.0f && scaleBrake.localScale.x > 1.0f) || (prevScale > 1.0f && scaleBrake.localScale.x < 1.0f))
                {
					scaleBrake.localScale = Vector3.one;
                }
			}
        }
    }
	#endregion

    public void PauseHUDTimer(bool doPause)
    {
        time.PauseTimer(doPause);
    }
    
    /// <summary>
    /// Saves each renderer's layer and order, then moves it to the UIPopUp layer, with the trophy
    /// above the others. A second call before RestoreTrophySorting saves the popup values, so calls
    /// must alternate.
    /// </summary>
    public void BringTrophyAheadOfPopUp()
    { 
        if(blueBarTrophyObj != null)
        {
            restoreBlueBarTrophy.layer = blueBarTrophyObj.GetComponent<Renderer>().sortingLayerName;
            blueBarTrophyObj.GetComponent<Renderer>().sortingLayerName = "UIPopUp";
            restoreBlueBarTrophy.order = blueBarTrophyObj.GetComponent<Renderer>().sortingOrder;
            blueBarTrophyObj.GetComponent<Renderer>().sortingOrder = 2;    
        }
        if(trophyObj != null)
        {
            restoreTrophy.layer = trophyObj.GetComponent<Renderer>().sortingLayerName;
            trophyObj.GetComponent<Renderer>().sortingLayerName = "UIPopUp";
            restoreTrophy.order = trophyObj.GetComponent<Renderer>().sortingOrder;
            trophyObj.GetComponent<Renderer>().sortingOrder = 3;        
        }
        if(shadowObj != null)
        {
            restoreShadow.layer = shadowObj.GetComponent<Renderer>().sortingLayerName;
            shadowObj.GetComponent<Renderer>().sortingLayerName = "UIPopUp";
            restoreShadow.order = shadowObj.GetComponent<Renderer>().sortingOrder;
            shadowObj.GetComponent<Renderer>().sortingOrder = 2;        
        }
        if(timeTextObj != null)
        {
            restoreTimeText.layer = timeTextObj.GetComponent<Renderer>().sortingLayerName;
            timeTextObj.GetComponent<Renderer>().sortingLayerName = "UIPopUp";
            restoreTimeText.order = timeTextObj.GetComponent<Renderer>().sortingOrder;
            timeTextObj.GetComponent<Renderer>().sortingOrder = 2;    
        }
    }
    
    public void RestoreTrophySorting()
    {
        if(blueBarTrophyObj != null)
        {
            blueBarTrophyObj.GetComponent<Renderer>().sortingLayerName = restoreBlueBarTrophy.layer;
            blueBarTrophyObj.GetComponent<Renderer>().sortingOrder = restoreBlueBarTrophy.order;      
        }
        if(trophyObj != null)
        {
            trophyObj.GetComponent<Renderer>().sortingLayerName = restoreTrophy.layer;
            trophyObj.GetComponent<Renderer>().sortingOrder = restoreTrophy.order;  
        }
        if(shadowObj != null)
        {
            shadowObj.GetComponent<Renderer>().sortingLayerName = restoreShadow.layer;
            shadowObj.GetComponent<Renderer>().sortingOrder = restoreShadow.order;    
        }
        if(timeTextObj != null)
        {
            timeTextObj.GetComponent<Renderer>().sortingLayerName = restoreTimeText.layer;
            timeTextObj.GetComponent<Renderer>().sortingOrder = restoreTimeText.order;    
        }
    }
    
    /// <summary>
    /// True until the free-power-up counter is above zero, which UseFreePowerUp does.
    /// </summary>
    public bool OwedFreePowerUp()
    {
        return TDPlayerPrefs.GetInt("FreeSuperStrengthsGiven", 0) == 0;
    }
}
