/*
 * Runs the persistent info bar. It mirrors coin and XP totals into labels, a slider and particle
 * effects, and keeps the player's level in player prefs. Init subscribes to currency events and
 * Start sets the first visuals and hooks the scene-history events; OnDestroy removes every one of
 * these handlers. On each scene change, the target scene's name and an optional FEDisableInfoBar
 * component decide visibility: the bar slides on or off screen with a tween, and its scene is
 * switched active or inactive to match once the tween completes. Coin changes play particles and
 * tween the shown count toward the real total. Static helpers set the level rule: reaching level n
 * costs 100 + 200*(n-1) XP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FEInfoBar : UtilsMonoSceneSingleton<FEInfoBar>
{
	// level progression
	public const int maxLevel = 30;
	private const float level1MaxXP = 80;
	private const float levelXPPower = 2f;
	const int baseXP = 100;
	const int extraXPPerLevel = 200;

	// constants
	public const int defaultCoins = 0;

	// inspector assigned
	public Button backButton;
	public Button challengesButton;
	public GameObject infoBtn;
	public GameObject infoBtnShadow;
	public UIText coinsCount;
	public UIText coinsCount2;
	public GameObject coinsWithShop;
	public GameObject coinsWithoutShop;
	public UIText levelText;
	public UIText bikeName;
	public UIText trophiesText;
	public UnityEngine.UI.Image[] trophy;
	public UnityEngine.UI.Image bikeIcon;
	public UnityEngine.UI.Button setupButton;
	private int lastCoins;
	public ParticleSystem fromGainCoins;
	public ParticleSystem gainCoins;
	public ParticleSystem spendCoins;
	public CoinsAudio gainCoinsAudio;
	public RectTransform showHide;
	private GoTween tween;
	public FEBikeLevel bikeLevel;
	public GameObject coinBtnImg;
	public GameObject coinBtnShadow;
	public Button coinBtn;
    public Slider xpSlider;
    private UtilsScene scene;
	public enum InforBarAction
	{
		hide,
		show,
		leaveAsIs
	};

// constants
	public Vector2 hiddenVector = new Vector2(0f,-350f);

	private bool curVis = true;
	// statics
	public List<string> doNotShowOn = new List<string>();
	public float showHideTweenSpeed = 0.25f;
	public GoEaseType showHideEaseType = GoEaseType.CubicInOut; // ends less suddenly than elastic

	public override void Init()
	{
		Currency currency = CurrencyManager.GetCurrency(Currencies.Coins);
		// A player who has never received coins is granted defaultCoins once, under the reason
		// "InitialCoins".
		if(currency.Received == 0)
		{
			currency.Reward(defaultCoins,"InitialCoins");
		}
		currency.onAmountChanged += OnCoinsChanged;
		currency.onCantAfford += OnCantAffordCoins;
		// Recording the current total here means the first change animates only the difference.
		lastCoins = currency.Amount;
        
        Currency currencyXP = CurrencyManager.GetCurrency(Currencies.XP);
        currencyXP.onAmountChanged += OnXPChanged;
	}

	void OnCoinsChanged(int delta, string reason)
	{
		UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateCoinsVisual();
	}

    void OnXPChanged(int delta, string reason)
    {
        UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateLevelVisual();
        UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateXPSlider();
    }

    void OnEnable()
    {
        FEGUIBarCam.ShowHide(true);
    }

    void OnDisable()
    {
        FEGUIBarCam.ShowHide(false);
    }

    void OnDestroy()
    {
		TDPlayerPrefs.onExternalChange -= OnExternalChange;
		UtilsHistory.OnBeginLeave -= OnBeginLeave;
		UtilsHistory.OnBeginGoTo -= OnBeginGoto;
		Currency currency = CurrencyManager.GetCurrency(Currencies.Coins);
		currency.onAmountChanged -= OnCoinsChanged;
		currency.onCantAfford -= OnCantAffordCoins;
		CurrencyManager.GetCurrency(Currencies.XP).onAmountChanged -= OnXPChanged;
    }
    void Start()
    {
		TDPlayerPrefs.onExternalChange += OnExternalChange;
		scene = GetComponent<UtilsScene>();
		// VisualCoins is set before the forced update, so the label starts at the real total
		// without counting up.
		VisualCoins = CurrencyManager.Amount(Currencies.Coins);
		VisualLevel = GetLevel();
        UpdateCoinsVisual(true);
        UpdateLevelVisual();
		UpdateXPSlider();

		UtilsHistory.OnBeginLeave +=OnBeginLeave;
		UtilsHistory.OnBeginGoTo +=OnBeginGoto;

		// Starts off screen, and tween is still null, so the first scene change always starts a
		// slide.
		showHide.anchoredPosition = hiddenVector;
		curVis = false;
	}

	private void FinishShowHide(AbstractGoTween tween)
	{
		// Brings the scene's active state in line with curVis once a slide ends, so a hiding bar
		// is deactivated only after it has moved off screen.
		ShowHide(curVis);
	}

	private void ShowHide(bool show)
	{
		// Does nothing when the scene already matches the request, which is when show equals "not
		// disabled".
		if(show == !scene.IsRecursiveyDisabled)
			return;
		if(show)
		{
			// The count is set instantly on showing, so a returning bar does not count up from an
			// old value.
			InstantlyUpdateCoins();
		}
		scene.SetActive(show);
	}

	// scene is about to completely change
	void OnBeginGoto(GameObject from,GameObject to, object sceneData) 
	{		
		bool showCoins = false;
		// showCoins always ends up true, so the shop variant of the coin display is the one shown.
		showCoins = true;
		coinsWithShop.SetActive(showCoins);
		coinsWithoutShop.SetActive(!showCoins);

        setupButton.interactable = to.name != "Setup";

        // A target scene listed in doNotShowOn hides the bar unless its FEDisableInfoBar component
        // says otherwise.
        bool newVis = to != null && !doNotShowOn.Contains(to.name);
		FEDisableInfoBar disable = to.GetComponent(typeof(FEDisableInfoBar)) as FEDisableInfoBar;
		if(disable != null)
        {
            // The component's answer overrides the list: leaveAsIs keeps the current visibility.
            InforBarAction action = disable.ShouldDisable(sceneData);
            switch(action)
            {
                case (InforBarAction.hide):
                {
                    newVis = false;
                    break;
                }
                case (InforBarAction.show):
                {
                    newVis = true;
                    break;
                }
                case (InforBarAction.leaveAsIs):
                {
                    newVis = curVis;
                    break;
                }
            }
        }


		// A tween is started only on the first scene change or when visibility flips, and any
		// running tween is destroyed first so the two never fight.
		if(tween == null || newVis != curVis)
		{
				if(tween != null)
				{
					tween.destroy();
				}
			    // The scene is activated before sliding in so that the bar is visible during the
			    // slide; hiding waits for FinishShowHide instead.
			    if(scene.IsRecursiveyDisabled && newVis)
					ShowHide(true);
				tween = Go.to(showHide,showHideTweenSpeed,new GoTweenConfig().anchoredPosition(newVis ? Vector2.zero : hiddenVector,false).setEaseType(showHideEaseType).onComplete(FinishShowHide));
				curVis = newVis;
		}
		// The bike display is refreshed from the selected bike only while the setup screen is not
		// open.
		if(!FESetup.isOpen)
		{
			UpdateBike(0f,EKBikeMgr.SelectedBike);
			UpdateBikeLevel(EKBikeMgr.SelectedBike.Level);
		}
        // update top buttons
        UpdateButtons();
	}
    
	public void UpdateButtons()
	{
        bool canGoBack = true;
        // If on the question and answer scene, disable buttons
        // and don't allow back button to remove question from history, so the setups only get 1 send
        if (UtilsHistory.ShowingScene.name == "QuestionCharacter")
        {
            canGoBack = false;
        }
        bool allowNav = false;
        // FE_Setup.forceUpgrade check added here so non-interactive scenes can't originate from setup
        if (FESetup.forceUpgrade == false)
        {
            // A forward last move counts as one extra scene. History count 2 with nothing about to
            // be removed gives 0+2-0 = 2, which is more than 1, so back is allowed. Count 1 with
            // no forward move gives 1, so back is not allowed.
            allowNav = ( UtilsHistory.LastMoveDirection>0?1:0) + UtilsHistory.Count-UtilsHistory.NumScenesAboutToBeRemovedFromHistory>1;
            allowNav &= canGoBack;
        }
        backButton.interactable = allowNav;
		bool canShowChallenges = UtilsMonoSceneSingleton<ChallengeMgr>.Instance.AreChallengesUnlocked() && canGoBack;
        // Don't show it during initial setup, also done in Intro
        if (FESetup.forceUpgrade == true)
        {
            canShowChallenges = false;
		}
		// The buttons are touched only when the answer changes.
		if(canShowChallenges != challengesButton.interactable)
		{
			challengesButton.interactable = canShowChallenges;
			infoBtn.SetActive(canShowChallenges);
			infoBtnShadow.SetActive(canShowChallenges);
		}
    }

    void OnBeginLeave(GameObject from,GameObject to,object sceneData)
	{
		// scene is about to completely change
		// nothing to do, leave as is
	}

	/// <summary>
	/// Starts at -1 so the first assignment of a real total always passes the change check and
	/// writes the labels.
	/// </summary>
	private int visualCoins = -1;

	/// <summary>
	/// The tweens in UpdateCoinsVisual drive this property by its name, "VisualCoins", so renaming
	/// it would break them.
	/// </summary>
	public int VisualCoins
	{
		get
		{
			return visualCoins;
		}
		set
		{
			if(value != visualCoins)
			{
				visualCoins = value;
				string result = CurrencyManager.Format(Currencies.Coins,visualCoins);
				coinsCount.Text = result; 
				coinsCount2.Text = result;
			}
		}
	}

	/// <summary>
	/// Write-only; it just writes the number into the level label.
	/// </summary>
	public int VisualLevel
	{
		set
		{
			levelText.Text = value.ToString();
		}
	}


	public void OnExternalChange()
	{
		UpdateCoinsVisual();
		UpdateLevelVisual();
	}

	public void UpdateLevelVisual()
    {
        VisualLevel = GetLevel();
    }

	void UpdateCoinsVisual()
	{
		UpdateCoinsVisual(false);
	}

	public void InstantlyUpdateCoins()
	{
		int coins = CurrencyManager.Amount(Currencies.Coins);
		VisualCoins = coins;
		lastCoins = coins;
	}

	private void UpdateCoinsVisual(bool force)
	{
		if(force)
		{
			// Pushes the backing field one below its value so the setter sees a change and
			// rewrites both labels.
			int v = visualCoins;
			visualCoins = v-1;
			VisualCoins = v;
		}
		int coins = CurrencyManager.Amount(Currencies.Coins);
		if(lastCoins != coins)
		{
			// The particle rate is the coin difference capped at 20, so going from 150 to 100
			// coins emits at 20.
			int changeBy = Math.Abs(coins-lastCoins);
			if(changeBy > 20)
				changeBy = 20;
			if(lastCoins > coins)
			{
				if(spendCoins != null)
				{
					spendCoins.emissionRate = changeBy;
					spendCoins.Play();
				}
			}
			else
			{
				// While fromGainCoins is playing, the gain burst is not started here.
				if(fromGainCoins != null && !fromGainCoins.isPlaying)
				{
					if(gainCoins != null)
					{
						gainCoins.emissionRate = changeBy;
						gainCoins.Play();
						if(gainCoinsAudio != null)
						   gainCoinsAudio.enabled = true;
					}
				}
			}
			// While fromGainCoins is playing, the count waits 0.6s and then runs for 0.5s.
			// Otherwise it tweens over 1s at once.
			if(fromGainCoins != null && fromGainCoins.isPlaying)
			{
				Go.to(this,0.5f,new GoTweenConfig().intProp("VisualCoins",coins,false).setEaseType(GoEaseType.CubicIn).setDelay(0.6f));
			}
			else
			{
				Go.to(this,1.0f,new GoTweenConfig().intProp("VisualCoins",coins,false).setEaseType(GoEaseType.CubicIn));
			}
			// Updated straight away so the next change is measured from the new total, not from
			// the label mid-tween.
			lastCoins = coins;
		}
	}
	void OnCantAffordCoins(int spend)
	{
        Transform t = null;
        // Punches whichever coin label is active. The tween ignores time scale, so it still plays
        // while time is scaled down or paused.
        if (UtilsMonoSceneSingleton<FEInfoBar>.Instance.coinsCount.isActiveAndEnabled)
        {
            t = UtilsMonoSceneSingleton<FEInfoBar>.Instance.coinsCount.transform;
        }
        else
        {
            t = UtilsMonoSceneSingleton<FEInfoBar>.Instance.coinsCount2.transform;
        }
		Go.to(t, 1f, new GoTweenConfig()
                .setEaseType(GoEaseType.Punch)
                .scale(new Vector3(1.25f,1.25f,1.25f), true)
                .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	public static void AwardCoins(int awardCoins, Vector3 animateFrom)
	{
		FEInfoBar IB = UtilsMonoSceneSingleton<FEInfoBar>.Instance;
		// The fly-in particle is started before the reward is granted, so a coin update that
		// follows while it plays takes the delayed tween path.
		if(IB.fromGainCoins != null)
		{
			IB.fromGainCoins.transform.position = animateFrom;
			IB.fromGainCoins.gameObject.SetActive(true);
			IB.fromGainCoins.Play();
		}
		if(IB.gainCoinsAudio != null)
		IB.gainCoinsAudio.enabled = true;
        CurrencyManager.Reward(Currencies.Coins, awardCoins, "");
    }

    [Obsolete("Use CurrencyManager.Amount(Currencies.Coins)")]
	static public int Coins
    {
        get
        {
            return CurrencyManager.Amount(Currencies.Coins);
        }
    }
    [Obsolete("Use CurrencyManager.Spend(Currencies.Coins, spend)")]
    static public bool SpendCoins(int spend)
    {
        return CurrencyManager.Spend(Currencies.Coins, spend);
    }
    [Obsolete("Use CurrencyManager.CanAfford(Currencies.Coins, spend)")]
    static public bool CanWeAfford(int spend, string specialOfferID = "")
    {
        return CurrencyManager.CanAfford(Currencies.Coins, spend);
    }
    [Obsolete("Use CurrencyManager.Reward(Currencies.Coins, awardCoins)")]
    static public void AwardCoins(int awardCoins)
    {
        CurrencyManager.Reward(Currencies.Coins, awardCoins);
    }
    [Obsolete("Use CurrencyManager.Amount(Currencies.Stars)")]
    static public int XP
    {
        get
        {
            return CurrencyManager.Amount(Currencies.XP);
        }
    }
    [Obsolete("Use CurrencyManager.Reward(Currencies.Stars, 1)")]
    static public void AwardXP(int awardXP)
    {
        CurrencyManager.Reward(Currencies.XP, awardXP, string.Empty);
    }

	// UI
	static public bool CanLevelUp()
	{
	 	// True once the stored XP covers the cost of the next level.
	 	return CurrencyManager.Amount(Currencies.XP) >= GetXPRequired();
	}

    static public void LevelUp()
    {
		// Spend returning false leaves both the XP and the level unchanged.
		if(CurrencyManager.Spend(Currencies.XP, GetXPRequired(), "LevelUp"))
		{
	        TDPlayerPrefs.SetInt("XPLevel", GetLevel() + 1);
			
			// update progress to 30th first time around
			EKHelmetMgr.SetHelmetProgress(19,Mathf.Min(GetLevel()/30.0f,1.0f));
            var param = new Dictionary<string, object>() {
                {"best_stage_completed",UtilsMonoSceneSingleton<LevelMgr>.Instance.GetBestLevelCompletedMetricString()},
                {"total_runs",EKStats.GetStat(EKStats.StatType.totalGamesPlayed)}
            };
            // The event name carries the new level, for example "level_5_reached".
            RenrivanMetrics.LogEvent("level_"+GetLevel()+"_reached", param);
            UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateLevelVisual();
            UtilsMonoSceneSingleton<FEInfoBar>.Instance.UpdateXPSlider();
		}
        
	}

	static public int GetLevel()
    {
        // The level defaults to 0 when nothing is stored.
        return TDPlayerPrefs.GetInt("XPLevel", 0);
    }

    static public int GetXPRequired()
    {
        // This is the cost of the level after the current one.
        return GetXPRequired(GetLevel() + 1);
    }
    static public int GetXPRequired(int forLevel)
    {
        if (forLevel <= 0)
            return 0;
        // Level 1 costs 100, level 2 costs 300 and level 3 costs 500. Levels of 0 or below cost 0.
        return baseXP + extraXPPerLevel * (forLevel-1);
    }

	public void ShowGoals()
	{
		if(UtilsHistory.CurrentHistory().name != "Goals")
			UtilsHistory.GoTo("Goals",false);
	}

	public void UpdateBike(float ratio, EKBikeDef bike)
	{
		bikeIcon.sprite = bike.infoBarIcon;
		// A ratio of 0 gives full opacity and 0.5 gives none; the alpha falls below 0 past 0.5.
		float alpha = 1.0f-(ratio*2.0f);
		bikeName.Color = UtilsColor.ReplaceAlpha(bikeName.Color, alpha);
		bikeIcon.color = UtilsColor.ReplaceAlpha(bikeIcon.color, alpha);
		bikeName.Text =  bike.Name;
		// The trophies group is always hidden here.
		trophiesText.transform.parent.gameObject.SetActive(false);
	}

	public void DebugAddCoins(int num)
    {
    }

    public void UpdateBikeLevel(float level)
    {
        bikeLevel.Level = level;
    }


    void UpdateXPSlider()
    {
        if (xpSlider != null)
        {
            // The range is reassigned only when the cost changes, for example after a level up.
            if (xpSlider.maxValue != GetXPRequired())
            {
                xpSlider.minValue = 0;
                xpSlider.maxValue = GetXPRequired();
            }
            xpSlider.value = CurrencyManager.Amount(Currencies.XP);
        }
    }

    public void GoToBikes()
    {
		// Does nothing while the question character is open.
		if (UIQuestionCharacter.IsOpen())
			return;
        
        var newScene = "Main/Setup";

        // Don't goto the curent scene
        var i = newScene.LastIndexOf('/');
        var sceneName = newScene;
        if(i>=0)
            sceneName = newScene.Substring(i+1);
        var curScene = UtilsHistory.CurrentHistory();
        if(curScene!=null && sceneName == curScene.name)
        {
            Debug.Log("Ignoring goto as already there.");
            return;
        }
        // Our normal go to
		UtilsHistory.ResetAndTransitionTo(newScene, UtilsHistory.DefaultDelayInEnteringScene, UtilsHistory.DefaultDelayInHidingFromScene, null, true);
     }

     /// OpenShop - 
     /// Opens the shop scene
     public void OpenShop()
     {
         // don't re create the scene is we are already on it.
         if (UtilsHistory.CurrentHistory().name == "Shop")
             return;
         // Goes to the shop scene with the default history behaviour.
         UtilsHistory.GoTo("Shop");
     }
}
