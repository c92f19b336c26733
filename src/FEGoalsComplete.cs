/*
 * Drives the end-of-run goals-complete screen as a per-frame state machine. On entry it records
 * which active challenges are completed but not yet awarded. The public callbacks
 * GoalCompleteAnimFinished, LevelUpAnimFinished and GoalCompleteFinished then walk through those
 * goals one at a time. Update counts each goal's experience into the slider; when the level
 * requirement is reached it banks only what the level needs, stores the surplus in player prefs,
 * marks the goal awarded, levels up and shows a coin reward. OnContinue opens the profile with
 * FinishedLevelUp as callback, which either leaves for Goals or Results or replays the goal
 * animation so the stored surplus is counted next.
 */
using UnityEngine;

public class FEGoalsComplete : MonoBehaviour
{
    public UIText xpRequiredText;
    public UIText levelText;
    public UIText rewardsText;
    public UnityEngine.UI.Slider xpSlider;
    public FEHUDGoal hudGoal;

    /// <summary>
    /// Static so NextEndRunScreen can fill the goal list before this screen runs; it counts how
    /// many entries of completedGoalIndexes are valid.
    /// </summary>
    static int numCompletedNewGoals;
	/// <summary>
	/// Active-challenge indexes of completed, unawarded goals, in ascending order, with room for at
	/// most three.
	/// </summary>
	static int[] completedGoalIndexes = new int[3];

    /// <summary>
    /// Timers divide deltaTime by this, so a timer reaching 1 takes 0.8 seconds and the 0.5
    /// threshold in delayBeforeFinish takes 0.4 seconds.
    /// </summary>
    private const float waitBetweenStates = 0.8f;
    private const float xpPerSecond = 80;           // Tweak this to increase or decrease speed of points count up anim
    /// <summary>
    /// Caps the count-up, e.g. a 200 XP reward takes 200 / 80 = 2.5 seconds, while 400 XP would
    /// take 5 but is cut to 3.5.
    /// </summary>
    private const float maxXpAwardTime = 3.5f;

	private enum GoalsCompleteState 
    {
        idle,
        goalCompleteHelp,
        animateGoalComplete,
        awardXP,
        levelUp,
        animateLevelUp,
        waitAfterLevelUp,
        upgradeAttributes,
        returnAfterUpgrade,
        returnAfterUpgradePart2,
        showNextGoal,
        delayBeforeFinish,
        finished,
	}
	
	private GoalsCompleteState goalsCompleteState;

	/// <summary>
	/// Position in completedGoalIndexes of the goal being counted, not an active-challenge index.
	/// </summary>
	static int lastCompletedGoalNum;
	private int lastLevel;
	private Animator anim;

    /// <summary>
    /// Total still to add for the current goal, including any stored surplus from an earlier
    /// level-up.
    /// </summary>
    private int xpToAward;
    /// <summary>
    /// Portion shown on the slider this frame but not yet given through CurrencyManager.
    /// </summary>
    private int lastXPReward;
    /// <summary>
    /// Normalized count-up progress from 0 to 1.
    /// </summary>
    private float timeAwardingXP;
    private float timeWaiting;
    private bool addingGoalXP;
    private float timeToAwardXP;

    public EKBackgroundState state;

    public EKBackgroundBarState barGoalState;
    public EKBackgroundBarState barLevelUpState;

    /// <summary>
    /// Player-prefs key for surplus XP left over after a level-up, picked up by
    /// GoalCompleteAnimFinished.
    /// </summary>
    string storedXPKey = "StoredXP";

    /// <summary>
    /// Read after FEInfoBar.LevelUp, so it uses the level just reached; reaching level 5 would give
    /// 50000 coins.
    /// </summary>
    private int CoinsReward
    {
        get { return FEInfoBar.GetLevel() * 10000; }
    }

    public static bool GoalCompletedHelpDisplayed
    {
        get
        {
            return TDPlayerPrefs.GetInt("GoalCompletedHelpDisplayed", 0) == 1;
        }

        set
        {
            // Only true is ever written, so assigning false leaves the saved flag as it was.
            if (value == true)
            {
                TDPlayerPrefs.SetInt("GoalCompletedHelpDisplayed", 1, TDPlayerPrefsSyncType.Largest, 0);
            }
        }
    }

    int visualCoins = 0;
    public int VisualCoins
    {
        get
        {
            return visualCoins;
        }
        set
        {
            // Skips the text rebuild when the value is unchanged.
            if (value != visualCoins)
            {
                visualCoins = value;
                rewardsText.Text = "<#00000000>_</color><space=80>" + CurrencyManager.Format(Currencies.Coins, visualCoins);
            }
        }
    }

    void OnEnter()
    {
        if (state != null && state != EKBackground.instance.currentState)
        {
            EKBackground.TransitionToState(state);
        }
        if (barGoalState != null && barGoalState != EKBackground.instance.currentBarState)
        {
            EKBackground.TransitionToState(barGoalState);
        }

        // A negative move direction means this screen was reached by going back from the profile,
        // so the count-up resumes instead of rebuilding the goal list.
        if (UtilsHistory.LastMoveDirection < 0)
        {
            // From level up screen
            if (UtilsHistory.CurrentHistory().name == "QuestionCharacter")
            {
                // Profile cancelled, return straight to race completion screen
                return;
            }

            timeWaiting = 0f;
            SetState(GoalsCompleteState.returnAfterUpgrade);

        }
        else
        {
            timeAwardingXP = 0f;
            SetState(GoalsCompleteState.idle);

            UtilsMonoSceneSingleton<ChallengeMgr>.Instance.FindAndEnableActiveChallenges();

            SetupGoalsAndProgress();
            // With nothing to award it leaves at once, though AfterThis only navigates after a
            // successful run.
            if (numCompletedNewGoals == 0)
            {
                SetState(GoalsCompleteState.finished);              
                AfterThis();
            }
            else
            {
                levelText.Text = FEInfoBar.GetLevel().ToString();
                DisplayGoals();
            }
        }
		
		// Shows the banked XP with nothing pending, before any count-up starts.
		if (xpSlider != null)
		{
			if (xpSlider.maxValue != FEInfoBar.GetXPRequired())
			{
			    xpSlider.minValue = 0;
				xpSlider.maxValue = FEInfoBar.GetXPRequired();
			}
			
			xpSlider.value = CurrencyManager.Amount(Currencies.XP);
			xpRequiredText.Text = CurrencyManager.Amount(Currencies.XP) + "/" + FEInfoBar.GetXPRequired();
		}
    }

    void OnBeginLeave()
    {
        // Only the upgrade path keeps this screen in history, so FinishedLevelUp can come back to
        // it with GoBack.
        if (this.goalsCompleteState != GoalsCompleteState.upgradeAttributes)
        {
            UtilsHistory.DoNotLeaveSceneInHistory();
        }
    }

    void Awake()
	{
		anim = GetComponent<Animator>();
	}
	
	void RunFinished(bool success, int score, float time)
	{
		DisplayGoals();
	}

    private void DisplayGoals()  
    {
        SetUpChallenge();

        // Clearing this makes GoalCompleteAnimFinished load the next goal's reward instead of
        // resuming a partial one.
        xpToAward = 0;
        SetAnimTrigger("GoalCompleteTrigger");
    }

    /// <summary>
    /// Shows addedXP on top of the banked amount without granting it; the max is reset because the
    /// requirement changes after a level-up.
    /// </summary>
    void UpdateSlider( int addedXP )
	{
        if (xpSlider != null)
		{
			if (xpSlider.maxValue != FEInfoBar.GetXPRequired())
			{
			    xpSlider.minValue = 0;
				xpSlider.maxValue = FEInfoBar.GetXPRequired();
			}

			xpSlider.value = CurrencyManager.Amount(Currencies.XP) + addedXP;
			xpRequiredText.Text = (CurrencyManager.Amount(Currencies.XP) + addedXP) + "/" + FEInfoBar.GetXPRequired();
		}
	}

    void Update()
    {
        switch (goalsCompleteState)
        {
            case GoalsCompleteState.awardXP:
            {
                int goalIdxToAward = -1;

                // Dividing by timeToAwardXP normalizes progress, e.g. with 2.5 seconds it reaches
                // 1 after 2.5 seconds of frames.
                timeAwardingXP += Time.deltaTime / timeToAwardXP;
                SoundMgr.PlayStinger("PointsIncrement", true);
                if (EKControl.ScreenTouched())
                {
                    // On a touch, a reward that would cross the level shows only the gap to the
                    // requirement, so the level-up branch below fires this frame; otherwise the
                    // whole reward is banked at once.
                    if (CurrencyManager.Amount(Currencies.XP) + xpToAward >= FEInfoBar.GetXPRequired())
                    {
                        lastXPReward = FEInfoBar.GetXPRequired() - CurrencyManager.Amount(Currencies.XP);
                        UpdateSlider(lastXPReward);
                    }
                    else
                    {
                        timeAwardingXP = 1;
                        CurrencyManager.Reward(Currencies.XP, xpToAward);
                        goalIdxToAward = completedGoalIndexes[lastCompletedGoalNum];
                        xpToAward = 0;
                        lastXPReward = 0;

                        UpdateSlider(0);

                    }
                }
                else if (timeAwardingXP >= 1f)
                {
                    timeAwardingXP = 1;
                    CurrencyManager.Reward(Currencies.XP, xpToAward);
                    goalIdxToAward = completedGoalIndexes[lastCompletedGoalNum];
                    xpToAward = 0;
                    lastXPReward = 0;

                    UpdateSlider(0);
                }
                else
                {
                    // E.g. xpToAward 200 at progress 0.25 shows 50 while the bank is unchanged.
                    lastXPReward = (int)Mathf.Lerp(0, xpToAward, timeAwardingXP);
                    UpdateSlider(lastXPReward);
                }

                // Example: banked 900, required 1000, reward 300. Once 100 is shown, 100 is
                // granted, 200 is stored for the next goal, and the goal is awarded.
                if (CurrencyManager.Amount(Currencies.XP) + lastXPReward >= FEInfoBar.GetXPRequired())
                {
                    if (lastXPReward > 0)
                    {
                        CurrencyManager.Reward(Currencies.XP, lastXPReward);
                    }

                    // Store any surplus, it'll be automatically awarded next time round (if any)
                    if (xpToAward != 0)
                    {
                        xpToAward = xpToAward - lastXPReward;
                        SetXPStored(xpToAward);
                        xpToAward = 0;
                    }

                    goalIdxToAward = completedGoalIndexes[lastCompletedGoalNum];
                    AwardUnawardedChallenge(goalIdxToAward);
                    // Cleared so the award at the end of this case does not repeat.
                    goalIdxToAward = -1;

                    // The goal is already awarded, so the index advances here; after returning
                    // from the profile, GoalCompleteAnimFinished loads the next goal plus the
                    // stored surplus.
                    lastCompletedGoalNum++;
                    SetUpChallenge();
                    lastXPReward = 0;
                    timeAwardingXP = 0;
                    FEInfoBar.LevelUp();

                    levelText.Text = FEInfoBar.GetLevel().ToString();

                    SetAnimTrigger("LevelUpTrigger");
                    SetState(GoalsCompleteState.levelUp);

                    EKBackground.TransitionToState(barLevelUpState);

                    rewardsText.Text = "<#00000000>_</color><space=80>" + CurrencyManager.Format(Currencies.Coins, CoinsReward);
                }
                else if (timeAwardingXP >= 1f)
                {
                    // The last goal was fully counted without a level-up, so the screen waits
                    // briefly and leaves; otherwise it plays the next goal.
                    if (lastCompletedGoalNum >= numCompletedNewGoals - 1)
                    {
                        timeWaiting = 0;
                        SetState(GoalsCompleteState.delayBeforeFinish);
                    }
                    else
                    {
                        
                        SetState(GoalsCompleteState.showNextGoal);
                        SetAnimTrigger("ShowNewGoalTrigger");
                    }
                }

                // Awards a goal banked in full this frame; the call always returns -1.
                goalIdxToAward = AwardUnawardedChallenge(goalIdxToAward);
            }
            break;

            // Repeats every frame until LevelUpAnimFinished moves the state on.
            case GoalsCompleteState.levelUp:
            {
                SoundMgr.PlayStinger("LevelUpStinger", true);
                SoundMgr.MusicPlayer("LevelUpMusic", false, 0f);
            }
            break;

            // Nothing here leaves this state; OnContinue does.
            case GoalsCompleteState.waitAfterLevelUp:
            {
                timeWaiting += Time.deltaTime / waitBetweenStates;
            }
            break;

            // Runs for one frame: it restores the goal bar, restarts the animation, then waits.
            case GoalsCompleteState.returnAfterUpgrade:
            {
                EKBackground.TransitionToState(barGoalState);
                SetAnimTrigger("RestartTrigger");
                SetState(GoalsCompleteState.returnAfterUpgradePart2);
            }
            break;

            case GoalsCompleteState.returnAfterUpgradePart2:
            {
                timeWaiting += Time.deltaTime / waitBetweenStates;

                // After 0.8 seconds it replays the goal animation; animateLevelUp has no case
                // here, so it idles until GoalCompleteAnimFinished sets awardXP.
                if (timeWaiting >= 1f)
                {
                    SetAnimTrigger("GoalCompleteTrigger");
                    SetState(GoalsCompleteState.animateLevelUp);
                }
            }
            break;

            case GoalsCompleteState.delayBeforeFinish:
            {
                timeWaiting += Time.deltaTime / waitBetweenStates;

                if (timeWaiting >= 0.5f)
                {
                    SetState(GoalsCompleteState.finished);
                    if (numCompletedNewGoals > 0)
                    {
                        UtilsHistory.GoTo("Goals", true);
                    }
                    else
                    {
                        AfterThis();
                    }
                }
            }
            break;
        }
    }


    /// <summary>
    /// Always returns -1, so callers clear their pending index with the same assignment.
    /// </summary>
    int AwardUnawardedChallenge(int awardChallengeGoal)
    {
        if (awardChallengeGoal != -1)
        {
            UtilsMonoSceneSingleton<ChallengeMgr>.Instance.SetActiveChallengeAwarded(awardChallengeGoal);
            awardChallengeGoal = -1;
        }
        return awardChallengeGoal;
    }

    /// <summary>
    /// Callback passed to FEProfile.LeveledUp when the profile finishes.
    /// </summary>
    public void FinishedLevelUp()
    {
        Debug.Log("Stop Music - change tune here");
        // Both XP fields are zero after a level-up, so this leaves only once every listed goal has
        // been walked; any stored surplus stays for a later level.
        if (lastXPReward >= xpToAward && lastCompletedGoalNum >= numCompletedNewGoals)
        {
            if (numCompletedNewGoals > 0)
            {
                UtilsHistory.GoTo("Goals", true);
            }
            else
            {
                AfterThis();
            }
        }
        else
        {
            // If another screen is current, it goes back to this one; otherwise it restarts the
            // return sequence in place.
            if (UtilsHistory.CurrentHistory() != this.gameObject)
            {
                UtilsHistory.GoBack();
            }
            else
            {
                timeWaiting = 0;
                SetState(GoalsCompleteState.returnAfterUpgrade);
            }
        }
    }

    static void SetupGoalsAndProgress()
    {
        numCompletedNewGoals = 0;
		lastCompletedGoalNum = 0;
        
        // Resets and rebuilds the shared list on each entry, keeping challenges in index order.
        for (int i = 0; i < UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumActiveChallenges(); ++i)
        {
            if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.IsActiveChallengeCompleted(i) &&
                !UtilsMonoSceneSingleton<ChallengeMgr>.Instance.IsActiveChallengeAwarded(i))
            {
                completedGoalIndexes[numCompletedNewGoals] = i;
                ++numCompletedNewGoals;
            }
        }
    }

    /// <summary>
    /// Shows the first completed, unawarded challenge; because awarded goals are skipped, this
    /// advances as goals are marked awarded.
    /// </summary>
    void SetUpChallenge()
    {
        for (int i = 0; i < UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumActiveChallenges(); ++i)
        {
            if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.IsActiveChallengeCompleted(i) && !UtilsMonoSceneSingleton<ChallengeMgr>.Instance.IsActiveChallengeAwarded(i))
            {
                lastXPReward = 0;
                timeAwardingXP = 0;
                ChallengeBase challenge = UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetChallenge(i);
                hudGoal.SetUpFromChallenge(challenge, false);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the active index of the nth completed challenge, awarded or not, or -1, e.g.
    /// completed at 0 and 2 with n = 1 gives 2.
    /// </summary>
    int GetLastCompletedGoalIdx(int completedGoalNum)
    {
        int thisNum = 0;
        for (int i = 0; i < UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumActiveChallenges(); ++i)
        {
            if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.IsActiveChallengeCompleted(i))
            {
                if (thisNum == completedGoalNum)
                {
                    return i;
                }
                thisNum++;
            }
        }

        return -1;
    }

    public void GoalCompleteAnimFinished()
    {
        if (numCompletedNewGoals == 0)
        {
            return;
        }

        // A nonzero value means a touch or level-up left XP pending, so the reward is not
        // reloaded.
        if (xpToAward == 0)
        {
            ChallengeBase challenge = UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetChallenge(completedGoalIndexes[lastCompletedGoalNum]);
            xpToAward = challenge.GetReward();
            // The duration is computed before the stored surplus is added, so carried-over XP does
            // not lengthen the count-up.
            timeToAwardXP = xpToAward / xpPerSecond;
            timeToAwardXP = Mathf.Min(timeToAwardXP, maxXpAwardTime);

            // Consume any stored xp in case we needed to level up more than once.
            xpToAward += GetXPStored();
            SetXPStored(0);
        }

        SetState(GoalsCompleteState.awardXP);
    }

    public void LevelUpAnimFinished()
    {
        Debug.Log("LevelUpAnimFinished");
        timeWaiting = 0;
        SetState(GoalsCompleteState.waitAfterLevelUp);

        // Grants the coins that the level-up branch in Update displayed.
        CurrencyManager.Reward(Currencies.Coins, CoinsReward);

    }

    public void GoalCompleteFinished()
    {
        lastCompletedGoalNum++;
        SetUpChallenge();
    }

    /// <summary>
    /// Entry point after a run: with no goals to award it goes to Goals if new challenges exist,
    /// otherwise to Results.
    /// </summary>
    public static void NextEndRunScreen()
    {
        UtilsMonoSceneSingleton<UIToast>.Instance.HideToasts(false);
        SetupGoalsAndProgress();
        if (numCompletedNewGoals == 0)
        {
            if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.AreNewChallangesAvailable())
            {
                UtilsHistory.GoTo("Goals", true);
            }
            else
            {
                AfterThis();
            }
        }
        else
        {
            UtilsHistory.GoTo("GoalsComplete", null);
        }
    }
    
    static void AfterThis()
    {
        // An unsuccessful run navigates nowhere from here.
        if (EKGameState.runSuccesfull)
        {
            UtilsHistory.GoTo("Results");
        }
    }

    void SetState(GoalsCompleteState newState)
    {
        this.goalsCompleteState = newState;
    }

    void SetAnimTrigger(string triggerName)
	{
        anim.SetTrigger(triggerName);
    }
    
    public void OnContinue()
    {
        // Set before leaving so OnBeginLeave keeps this screen in history for the return.
        SetState(GoalsCompleteState.upgradeAttributes);
        FEProfile.LeveledUp(FinishedLevelUp);
    }

    void SetXPStored(int xpAmount)
    {
        TDPlayerPrefs.SetInt(storedXPKey, xpAmount, TDPlayerPrefsSyncType.MostRecent, 0);
    }

    int GetXPStored()
    {
        return TDPlayerPrefs.GetInt(storedXPKey, 0);
    }
}
