/*
 * Shows the player profile, in either upgrade mode or view mode. LeveledUp opens it with a finish
 * action only when there are stars left to spend, and CalcStarsToSpend sets the static
 * starsToSpend shared with the stat rows. In upgrade mode each FEProfileStat gets FlareUp as its
 * increase callback. Each spent star refreshes the sliders and flares the flames, and once all
 * stars are spent the continue button slides in and later runs the finish action. Without an
 * action or stars, a plain scrolling stat list is shown instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Prime31;

public class FEProfile : MonoBehaviour, FEDisableInfoBar
{

	/// <summary>
	/// Shared with FEProfileStat, which decrements it for each successful increase.
	/// </summary>
	static public int starsToSpend = 0;
	public RectTransform panel;
	public float panelWidthWithInc;
	public float panelWidthWithoutInc;
	public GameObject spaceForInfoBar;
	public UIText xpLevel;
	public EKFlame flames;
	public UIText messageText;
	public GameObject title;
	public RectTransform canvasTransform;
	public RectTransform continueButton;
	public UIPages statList;
    public GameObject upgradeVisibility;
	/// <summary>
	/// Non-null when the profile was opened from gameplay with a continuation, which puts the
	/// screen in upgrade-then-continue mode.
	/// </summary>
	private System.Action onFinishUpgrade;
	private FEProfileStat[] statRows;
	
	public EKBackgroundState state;
	public EKBackgroundBarState barStateWithInfoBar;
	public EKBackgroundBarState barStateWithoutInfoBar;
	public bool forceTransitionIfSame;


    public GameObject leaderboardsButton;
    public GameObject achievementsLeftButton;
    public GameObject achievementsTopButton;

    public UnityEngine.UI.Button playButton;

    private AbstractGoTween moveTween;


    FEInfoBar.InforBarAction FEDisableInfoBar.ShouldDisable(object sceneData)
	{
		// Only LeveledUp passes an Action as scene data, so its presence means the profile was
		// opened mid-game.
		bool playingInGame = sceneData is System.Action;
		if (playingInGame)
		{
			return FEInfoBar.InforBarAction.hide;
		}
		else
		{
			return FEInfoBar.InforBarAction.show;
		}
	}


	static public void LeveledUp(System.Action finishAction)
	{
		// With nothing to spend, the profile is skipped and the action runs at once.
		if (CalcStarsToSpend() > 0)
		{
			UtilsHistory.GoTo("Profile", finishAction);
		}
		else
		{
			if (finishAction != null)
			{
				finishAction();
			}
		}
	}

	
	/// <summary>
	/// Level minus points already spent, clamped to what the stats can still take. Level 12 with
	/// stats at 3/5 and 2/5 gives 12 - 5 = 7, and since only 2 + 3 = 5 fit, the result is 5.
	/// </summary>
	static private int CalcStarsToSpend()
	{
		EKProfileMgr.EnsureExists();
		int starsToTotal = 0;
		starsToSpend = FEInfoBar.GetLevel();
		for (int i = 0; i < UtilsMonoSceneSingleton<EKProfileMgr>.Instance.stats.Length; ++i)
		{
			var stat = UtilsMonoSceneSingleton<EKProfileMgr>.Instance.stats[i];
			starsToSpend -= stat.CurValue;
			starsToTotal += stat.max - stat.CurValue;
		}
		if (starsToSpend < 0)
		{
			starsToSpend = 0;
		}
		if (starsToSpend > starsToTotal)
		{
			starsToSpend = starsToTotal;
		}
		return starsToSpend;
	}


	void OnEnter(object userData)
	{

        upgradeVisibility.SetActive(true);

		// Stat rows are collected lazily on the first entry.
		Init();
		CalcStarsToSpend();
		
		// First move button out of stage
		continueButton.anchoredPosition = new Vector2(continueButton.anchoredPosition.x, -canvasTransform.rect.height);
		
		// Set whether there is an action or not
		onFinishUpgrade = userData as System.Action;


        SoundMgr.PlayFlames("FlameLoop");


		// Set values to current
		for (int i = 0; i < statRows.Length; ++i)
		{
			// Create the action from the user only if we get one
			if (onFinishUpgrade != null || starsToSpend > 0)
			{
				// Disable button until we flare up
				playButton.interactable = onFinishUpgrade == null;
				// With a finish action, play stays locked until the
				// continue button finishes sliding in.
				statRows[i].Init(FlareUp);
			}
			else
			{
				statRows[i].Init(null);
			}
		}
		
		// Show or hide controls needed for showing tutorial vs profile editing
		title.SetActive(onFinishUpgrade != null);
		spaceForInfoBar.SetActive(onFinishUpgrade == null);
		
		if (messageText != null)
		{
			messageText.gameObject.SetActive(onFinishUpgrade != null);
			messageText.Color = UtilsColor.ReplaceAlpha(messageText.Color, 1);
		}
		
		Vector2 newSize = panel.sizeDelta;
		
		// Show or hide list with the upgrade parameters
		bool justProfileView = onFinishUpgrade == null && starsToSpend <= 0;
		// View mode with no action and no stars shows the paged stat list. Otherwise the upgrade
		// rows and the wider panel are used.
		statList.gameObject.SetActive(justProfileView);

        upgradeVisibility.SetActive(!justProfileView);
		if (!justProfileView)
		{
			newSize.x = panelWidthWithInc;
		}
		else
		{
			newSize.x = panelWidthWithoutInc;
			statList.numPages = EKStats.GetNumStats();
		}
		// Always resets the list to its first page, without animation, on entry.
		statList.SetScrollPos(0, false);
		statList.ResendOnSetUpPage();
		panel.sizeDelta = newSize;
		
		// Set xp level
		xpLevel.Text = FEInfoBar.GetLevel().ToString();
		
		// Transition to background state
		if (state != null)
		{
			// Skips the background transition when already in that state, unless forced.
			if (forceTransitionIfSame || state != EKBackground.instance.currentState)
			{
				EKBackground.TransitionToState(state);
			}
		}
		
		// Transition to bar state
		var barState = onFinishUpgrade != null ? barStateWithoutInfoBar : barStateWithInfoBar;
		if (barState != null)
		{
			if (forceTransitionIfSame || barState != EKBackground.instance.currentBarState)
			{
				EKBackground.TransitionToState(barState);
			}
		}

        bool isFullProfile = onFinishUpgrade == null;
        leaderboardsButton.SetActive(isFullProfile);
		// A height-to-width ratio above 0.65, for example 768/1024 = 0.75, activates
		// achievementsLeftButton. A wider canvas such as 1080/1920 = 0.5625 activates
		// achievementsTopButton instead.
		float aspectRatio = canvasTransform.sizeDelta.y / canvasTransform.sizeDelta.x;
        float maxAspectRatio = 0.65f;
        bool showTopButton = aspectRatio > maxAspectRatio;
		bool showAchievements = isFullProfile;

		// Without touch input, achievementsLeftButton is used regardless of aspect ratio.
		if (!Renrivan.SingletonMonoBehaviour<Renrivan.UIInputType>.Instance.hadTouch)
		{
			showTopButton = true;
		}


        achievementsLeftButton.SetActive(showAchievements && showTopButton);
        achievementsTopButton.SetActive(showAchievements && !showTopButton);

        
        // Shown once, after the player has a level above 0. GoalCompleteHelpFinished sets the flag
        // so it does not show again.
        if (!FEGoalsComplete.GoalCompletedHelpDisplayed && FEInfoBar.GetLevel() > 0)
        {
            // Offer a tutorial for completed goals
            UIQuestionCharacter.Ask(Language.Get("ExplainGoalComplete"), Language.Get("ButtonOk"), UIQuestionCharacter.ButtonIcon.none,
                GoalCompleteHelpFinished);
        }

	}


    void OnBeginLeave()
    {
		// Profile is removed from history so back navigation does not return to it.
		UtilsHistory.DoNotLeaveSceneInHistory();
    }

    void OnLeave()
    {
        SoundMgr.PlayFlames("StopFlames");
    }


    void GoalCompleteHelpFinished(int answer)
    {
        FEGoalsComplete.GoalCompletedHelpDisplayed = true;
    }


	void Init()
	{
		if (statRows != null)
		{
			return;
		}
		statRows = GetComponentsInChildren<FEProfileStat>();
	}
	
	/// <summary>
	/// Called by a stat row after each successful increase. When that was the last star and an
	/// action is waiting, the continue button slides in and play becomes interactable when the
	/// slide ends.
	/// </summary>
	void FlareUp()
	{
        // Hide all text we don't need now
        if (starsToSpend <= 0 && messageText != null)
		{
			messageText.Color = UtilsColor.ReplaceAlpha(messageText.Color, 0);
		}
		// Animate movement of progress bar
		for (int i = 0; i < statRows.Length; ++i)
		{
			statRows[i].UpdateSlider();
		}

        SoundMgr.PlayFlames("FlameFlare");
        flames.FlareUp(null);

        if (moveTween != null)
		{
			moveTween.destroy();
			moveTween = null;
		}
		if (onFinishUpgrade != null && starsToSpend <= 0)
		{
			var pos = new Vector2(continueButton.anchoredPosition.x, 0);
			moveTween = Go.to(continueButton.transform, 0.5f, new GoTweenConfig()
			                       .anchoredPosition(pos)
			                       .onComplete(ButtonTweenComplete));
		}
	}
	
	void ButtonTweenComplete(AbstractGoTween tween)
	{
        playButton.interactable = true;
	}
	
	public void OnContinue()
	{
		FinishFlareUp();
	}
	
	
	void FinishFlareUp()
	{
		// Continue only proceeds once every star is spent.
		if (starsToSpend <= 0 && onFinishUpgrade != null)
		{
			onFinishUpgrade();
		}
	}
	
	
}
