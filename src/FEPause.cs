/*
 * Runs the in-game pause popup. Game-state events open it through UtilsHistory, and on entry it
 * freezes time, fills the trophy and challenge panels and shows either goals or trophies. Each
 * action button records in onFinishGoTo what to do and then starts the leave transition.
 * FinishGoTo runs that action once the history system reports that this panel finished hiding.
 * Resume restores the time scale saved on entry, and restart and quit first reset that saved scale
 * to 1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using Prime31;

public class FEPause : MonoBehaviour
{

	public GameObject pauseMenu;
    public FETrophy[] trophyPanels;
    public FEHUDGoal[] activeChallenges;

    /// <summary>
    /// Time scale saved on entry and restored by Resume. Restart overrides it with 1.
    /// </summary>
    float defaultTimeScale;
    bool paused;
    private Animator animator;

	enum OnFinishGoTo
	{
		Resume,
		Restart,
		Quit,
	}
	/// <summary>
	/// Action chosen by the last button press, run in FinishGoTo after the leave animation. It
	/// defaults to Resume on entry.
	/// </summary>
	OnFinishGoTo onFinishGoTo;

    public UnityEngine.UI.Button goalButton;
    public UnityEngine.UI.Button trophiesButton;


    public GameObject goals;
    public GameObject trophies;


    private float leaveDuration = 0.25f;


	// Called as Awake function
	void Awake()
    {
        animator = GetComponent<Animator>();
        // Quit events are routed to Restart as well, so time is unfrozen before leaving.
        EKGameState.onPause += Pause;
        EKGameState.onRestart += Restart;
        EKGameState.onQuit += Restart;
		UtilsHistory.OnFinishGoTo += FinishGoTo;
		paused = false;
	}


	void OnDestroy()
    {
		EKGameState.onPause -= Pause;
		EKGameState.onRestart -= Restart;
		EKGameState.onQuit -= Restart;
		UtilsHistory.OnFinishGoTo -= FinishGoTo;
	}


	void OnEnter()
    {
		// Reset so a back navigation without a button press resumes the game.
		onFinishGoTo = OnFinishGoTo.Resume;
        UtilsMonoSceneSingleton<UIToast>.Instance.HideToasts(false);

        defaultTimeScale = Time.timeScale;
        // Zero time scale freezes gameplay, and UseRealTime keeps UI history transitions running
        // on unscaled time.
        Time.timeScale = 0;

		UtilsHistory.UseRealTime = true;

        animator.SetBool("Show", true);
		paused = true;

        // Setup trophies
        for (int i = 0; i < trophyPanels.Length; ++i)
        {
            // Each panel index is cast to a trophy enum value, so panels must be ordered like
            // LevelDef.Trophies.
            trophyPanels[i].Setup(LevelMgr.CurrentLevel, (LevelDef.Trophies)i);

        }

        // Setup challenge goal
        UpdateChallengeText();


        // Setup goals, or trophies
        if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.AreChallengesUnlocked())
        {
            OnGoals();
        }
        else
        {
            OnTrophies();
        }

        // Setup goals, or trophies buttons

        if (goalButton)
        {
            goalButton.gameObject.SetActive(UtilsMonoSceneSingleton<ChallengeMgr>.Instance.AreChallengesUnlocked());
        }
        if (trophiesButton)
        {
            trophiesButton.gameObject.SetActive(UtilsMonoSceneSingleton<ChallengeMgr>.Instance.AreChallengesUnlocked());
        }
    }


    IEnumerator SwapPages()
    {
        while (true)
        {
            float nextSwap = Time.realtimeSinceStartup + 2f;
            while (Time.realtimeSinceStartup < nextSwap)
            {
                yield return new WaitForEndOfFrame();
            }

            // The goal button is interactable only while trophies are shown, so passing it flips
            // the view every two real-time seconds.
            Toggle(goalButton.interactable);
        }
    }


	void OnBeginLeave()
    {
		animator.SetBool("Show", false);
	}


    void OnLeave()
    {
        if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.AreChallengesUnlocked())
        {
        }
    }


	private void Pause(bool pause)
    {
        if (pause)
        {
			// Only opens the popup when not already paused, so repeated pause events do not stack
			// popups.
			if (!paused)
			{
				UtilsHistory.PopUp("Pause");
			}
        }
        else
        {
			Resume();
        }
    }


	private void Resume()
	{
		// Time is restored only if this popup froze it. The real-time flag is cleared either way.
		if (paused)
        {
			Time.timeScale = defaultTimeScale;
			paused = false;
		}
		UtilsHistory.UseRealTime = false;
	}


	private void Restart()
    {
        defaultTimeScale = 1;
		Resume();
	}


    private void UpdateChallengeText()
    {
        // Expects activeChallenges to have at least as many entries as the challenge manager
        // reports active.
        for (int i = 0; i < UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumActiveChallenges(); ++i)
        {
            activeChallenges[i].SetUp(i, true);
        }
    }


	// Call back from action button
	public void OnResume()
	{
		onFinishGoTo = OnFinishGoTo.Resume;
		UtilsHistory.GoBack(inDelay: 0, outDelay: leaveDuration);
	}


	// Call back from action button
	public void OnQuit()
	{
		onFinishGoTo = OnFinishGoTo.Quit;
		UtilsHistory.GoBack(inDelay: 0, outDelay: leaveDuration);
	}


	// Call back from action button
	public void OnRestart()
	{
		onFinishGoTo = OnFinishGoTo.Restart;
		UtilsHistory.GoBack(inDelay: 0, outDelay: leaveDuration);
	}


    public void CompleteGoal(int activeGoalNum)
    {
        // Completes the challenge only while EKHelmetMgr.UnlockedAllHelmetsDebug is set, and only
        // if the index yields a challenge.
        if (EKHelmetMgr.UnlockedAllHelmetsDebug)
        {
            ChallengeBase challenge = UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetChallenge(activeGoalNum);
            if (challenge != null)
            {
                challenge.ChallengeCompleted();
            }
        }
    }


    public void Toggle(bool viewGoals)
    {
        if (goalButton)
        {
            // Exactly one of the two buttons is interactable: the one for the view that is not
            // shown.
            goalButton.interactable = !viewGoals;
        }
        if(trophiesButton)
        {
            trophiesButton.interactable = viewGoals;
        }

        goals.SetActive(viewGoals);
        trophies.SetActive(!viewGoals);

   }


    public void OnTrophies()
    {
        if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.AreChallengesUnlocked())
        {
        }

        this.Toggle(false);
    }


    public void OnGoals()
    {
        this.Toggle(true);
    }


	// Do the action after finishing the animation from clicking and button
	private void FinishGoTo(GameObject hide, GameObject show)
	{
		// Check that this panel is the one that finished
		if (hide != gameObject)
		{
			return;
		}
		// Do the action
		switch (onFinishGoTo)
		{
			case OnFinishGoTo.Quit:
				EKGameState.Quit();

                // Counts the quit on the level and records a "quit" metric at the player body's
                // position before navigating.
                LevelMgr.CurrentLevel.QuitCount++;
                EKGameState.MetricsCrash(EKGame.Pridevel.Man.body.transform.position, "quit");

				LevelDef level = LevelMgr.CurrentLevel;
				LevelDef parent = level.transform.parent.GetComponent<LevelDef>();
				if (parent == null) parent = level;
				// Four-slot scene data with the parent level, or the level itself when it has no
				// LevelDef parent, in the last slot.
				UnityEngine.Object[] sceneData = new UnityEngine.Object[4];
				sceneData[sceneData.Length - 1] = parent;
				UtilsHistory.HistoryGoToOperation gotoOp = UtilsHistory.ResetAndTransitionTo("Main/Setup/Levels/SubLevels", sceneData, true);
				// Final quit waits for the transition to the level list to complete; if no
				// operation is returned it runs immediately.
				if (gotoOp != null)
				{
					gotoOp.onCompleted += NowQuit;
				}
                else
                {
                    NowQuit(null);
                }

				break;

			case OnFinishGoTo.Resume:
				EKGameState.Pause(false);
				break;

			case OnFinishGoTo.Restart:
				EKGameState.Restart();
				break;
		}
	}


	void NowQuit(UtilsHistory.HistoryGoToOperation op)
	{
		// The scene change is already handled, so the game quits without going to levels again and
		// without repeating the quit state.
		EKGame.Quit(goToLevels: false, alreadyDoneQuit: true);
	}


}
