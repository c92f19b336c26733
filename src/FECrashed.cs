/*
 * Runs the screen shown after the rider crashes. The static EnterCashed picks a CrashedTarget and
 * pops the screen up, and instance code reads that choice from static fields in OnEnter and
 * Update. Update runs a wait timer that, per target, either moves on to the end-of-run screens or
 * shows a mechanic help message whose answer restarts the level. A Submit press followed by its
 * release leaves at once. When no checkpoints are owned, OnCheckpoint offers an advert or a
 * purchase, and the reward and purchase callbacks restore the buttons and refresh the checkpoint
 * label. OnEnter's subscriptions are removed in OnLeave, so the two must stay paired.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FECrashed : MonoBehaviour
{
    public GameObject restartText;
    public GameObject restartButton;
    public GameObject retryBtn;
    public GameObject checkPtBtn;

    public Transform titleText;
    public Transform defaultTitlePosition;
    public Transform lowerTitlePosition;

    public UIText checkpointBtnTxt;
    
    public UnityEngine.UI.Button replayBtn;
    public BoxCollider replayBtnCollider;

    /// <summary>
    /// Decides what the timer does: none waits for the player to restart, rewind or use a
    /// checkpoint; goalsCompleted moves to the end-run screens; slowDownHelp and tutorialAdvice
    /// show a help message and then restart.
    /// </summary>
    public enum CrashedTarget
    {
        none,
        goalsCompleted,
        slowDownHelp,
        tutorialAdvice
    }

    /// <summary>
    /// Seconds of timeWaiting before Update acts on the target; the two help targets count at
    /// double speed, so they reach it after 1.5 real seconds.
    /// </summary>
    private const float maxWaitTime = 3.0f;
    private const int numRetriesInPack = 25;

    /// <summary>
    /// Hold the answer number of the advert and buy options in the last checkpoint question, or 0
    /// when that option was not offered. Each is set to the count after its button is added, so the
    /// first button gets 1; with an advert and a purchase available, buttons are advert, buy,
    /// cancel, and watchAdvert is 1, buyRetry is 2.
    /// </summary>
    private int watchAdvert = -1, buyRetry = -1;
    private string[] buttons = new string[3];
    private Dictionary<string, object> eventParams = new Dictionary<string, object>();
    /// <summary>
    /// Static, so the values set by the static EnterCashed and Cancel are seen by the screen
    /// instance in OnEnter and Update.
    /// </summary>
    private static float timeWaiting = 0;
    private static CrashedTarget target;
    private bool pressed;
    private static bool updateTimer = false;
    private static bool isAboutToShow = false;
    private bool advertFinished = false;
    private static float timeOnScreen = 0f;
    
    private Currency checkpointC;
    
    private bool pressedSubmit = false;

    /// <summary>
    /// Closes this screen whenever the game restarts, rewinds or quits by another route; OnDisable
    /// removes the same three handlers.
    /// </summary>
    private void OnEnable()
    {
        EKGameState.onRestart += Cancel;
        EKGameState.onRewind += Cancel;
        EKGameState.onQuit += Cancel;
    }

    private void OnDisable()
    {
        EKGameState.onRestart -= Cancel;
        EKGameState.onRewind -= Cancel;
        EKGameState.onQuit -= Cancel;
    }

    public static bool IsOpen()
    {
        // Matches the scene name passed to UtilsHistory.PopUp in EnterCashed.
        return UtilsHistory.ShowingScene != null &&
               UtilsHistory.ShowingScene.name.Equals("Crashed");
    }

    /// <summary>
    /// Goes back only when this screen is showing, but always stops the timer so a pending target
    /// cannot fire later.
    /// </summary>
    public static void Cancel()
    {
        if (IsOpen())
        {
            UtilsHistory.GoBack(0f, 0f);
        }

        updateTimer = false;
    }

    /// <summary>
    /// Does nothing while a delayed restart or quit is pending. The target is chosen before the
    /// pop-up so OnEnter can read it, and timeOnScreen is reset so the 0.3 second check in Update
    /// starts from zero.
    /// </summary>
    public static void EnterCashed()
    {
        if (!EKGameState.WaitingForDelayedRestart() && !EKGame.WaitingForDelayedQuit())
        {
            isAboutToShow = true;
            target = GetCrashedTarget();

            UtilsMonoSceneSingleton<FEHUD>.Instance.CrashedButtons();
            timeOnScreen = 0f;
            UtilsHistory.PopUp("Crashed");
        }
    }

    /// <summary>
    /// Sets up each visit: subscribes to purchase, advert and checkpoint events, then lays out the
    /// buttons from the target chosen in EnterCashed.
    /// </summary>
    private void OnEnter()
    {
        IAPManager.onPurchaseFinished += OnPurchaseFinished;
        UtilsAdvertising.onReward += OnReward;
        UtilsAdvertising.onVideoAdClosed += OnAdvertClosed;
        checkpointC = CurrencyManager.GetCurrency(Currencies.Checkpoints);
        checkpointC.onAmountChanged += OnCheckpointAmountChanged;

        pressedSubmit = false;

        UtilsMonoSceneSingleton<UIUpdate>.Instance.Disable();
        UtilsMonoSceneSingleton<UIUpdate>.Instance.Enable();

        timeWaiting = 0;
        // With a target set, the timer runs and the retry and checkpoint buttons stay hidden,
        // because the timer path leaves the screen by itself.
        if (target != CrashedTarget.none)
        {
            updateTimer = true;
            restartButton.SetActive(target == CrashedTarget.none ||
                                    target == CrashedTarget.goalsCompleted);
            restartText.SetActive(false);

            titleText.transform.position = lowerTitlePosition.transform.position;
            retryBtn.SetActive(false);
            checkPtBtn.SetActive(false);
        }
        else
        {         
            updateTimer = false;
            
            // Check for checkpoint
            if (EKGame.Pridevel.CheckpointReached())
            {
                
                // The pref counter is 0 only until the first award, so the free checkpoint and its
                // help dialog happen once; the HUD buttons stay hidden until
                // CheckpointHelpCallback shows them again.
                if(TDPlayerPrefs.GetInt("FreeCheckpointsAwarded") == 0)
                {
                    CurrencyManager.Reward(Currencies.Checkpoints, 1, String.Empty);
                    TDPlayerPrefs.SetInt("FreeCheckpointsAwarded", TDPlayerPrefs.GetInt("FreeCheckpointsAwarded") + 1, TDPlayerPrefsSyncType.Largest);
                    HideButtons();
                    UIQuestionCharacter.Ask(Language.Get("CheckpointHelp"), UIQuestion.Ok, UIQuestionCharacter.ButtonIcon.none, CheckpointHelpCallback, UIQuestionCharacter.Character.mechanic, true, true);
                }
                
                
                // Checkpoint layout: the title moves down to make room for the retry and
                // checkpoint buttons, which replace the restart button.
                restartButton.SetActive(false);
                restartText.SetActive(false);

                titleText.transform.position = lowerTitlePosition.transform.position;
                retryBtn.SetActive(true);
                checkPtBtn.SetActive(true);
                UpdateCheckpointBtn();
            }
            else
            {
                // No checkpoint and no target: only the restart button and text are shown, with
                // the title in its default position.
                restartButton.SetActive(true);
                restartText.SetActive(true);

                titleText.transform.position = defaultTitlePosition.transform.position;
                retryBtn.SetActive(false);
                checkPtBtn.SetActive(false);
            }
        }

        pressed = false;
    }
    
    /// <summary>
    /// Labels the button with the owned count, for example 3 checkpoints gives the label followed
    /// by " x3", and pulses it only when the count is above zero.
    /// </summary>
    private void UpdateCheckpointBtn()
    {
        bool animCheckpointButton = true;
        if (CurrencyManager.Amount(Currencies.Checkpoints) == 0)
        {
            checkpointBtnTxt.Text = Language.Get("ButtonCheckpoint");
            animCheckpointButton = false;
        }
        else
        {
            checkpointBtnTxt.Text = Language.Get("ButtonCheckpoint") + " x" + CurrencyManager.Amount(Currencies.Checkpoints);
        }

        checkpointBtnTxt.UpdateText(false);
        UIPulsateColor pulCol = checkPtBtn.GetComponent<UIPulsateColor>();
        if (pulCol != null)
        {
            pulCol.Animating = animCheckpointButton;
        }
    }
    
    private void CheckpointHelpCallback(int answer)
    {
        ShowButtons();
    }
    
    /// <summary>
    /// Rewrites the label by the same rule as UpdateCheckpointBtn from the current total; delta and
    /// reason are not used.
    /// </summary>
    private void OnCheckpointAmountChanged(int delta, string reason)
    {
        if (CurrencyManager.Amount(Currencies.Checkpoints) == 0)
        {
            checkpointBtnTxt.Text = Language.Get("ButtonCheckpoint");
        }
        else
        {
            checkpointBtnTxt.Text = Language.Get("ButtonCheckpoint") + " x" + CurrencyManager.Amount(Currencies.Checkpoints);
        }
    }

    /// <summary>
    /// Undoes OnEnter's subscriptions and clears the static flags so the next EnterCashed starts
    /// fresh; checkpointC is only set once OnEnter has run.
    /// </summary>
    private void OnLeave()
    {
        IAPManager.onPurchaseFinished -= OnPurchaseFinished;
        UtilsAdvertising.onReward -= OnReward;
        UtilsAdvertising.onVideoAdClosed -= OnAdvertClosed;
        checkpointC.onAmountChanged -= OnCheckpointAmountChanged;
        
        updateTimer = false;
        pressed = false;
        EKGame.Pridevel.Man.StopRagdollUpdates();
        UtilsMonoSceneSingleton<UIToast>.Instance.HideToasts(false);
        timeOnScreen = 0;
        isAboutToShow = false;
        SoundMgr.KillCrashPropList();

        Debug.Log("leavig.....");
    }

    void Update()
    {
        if (EKGameState.IsQuitting())
        {
            return;
        }

        // Set pressSubmit to false when Release
        if (!Input.GetButton("Submit"))
        {
            if (pressedSubmit)
            {
                Debug.Log("Release Submit " + pressed);
                pressedSubmit = false;
                if (pressed)
                {
                    OnRelease();
                }
            }
        }
        else
        {
            if (!pressed)
            {
                Debug.Log("Press Submit");
                pressedSubmit = true;
                OnPress();
            }
        }

        // For the first 0.3 seconds on screen the screen waits; if a delayed quit or restart
        // became pending in that time, it takes over and the rest of this frame is skipped.
        if (isAboutToShow)
        {
            timeOnScreen += Time.deltaTime;
            if (timeOnScreen >= 0.3f)
            {
                isAboutToShow = false;

                if (EKGame.WaitingForDelayedQuit())
                {
                    EKGame.Quit(true, false);
                    return;
                }

                if (EKGameState.WaitingForDelayedRestart())
                {
                    EKGameState.Restart(false);

                    return;
                }
            }
        }

        // Goals completed after the screen opened switch the target to goalsCompleted. timeWaiting
        // starts at 2.0, so the screen leaves 1 second later (3.0 minus 2.0). This never happens
        // after a checkpoint is reached.
        if (!EKGameState.WaitingForDelayedRestart())
        {
            if (target != CrashedTarget.goalsCompleted &&
                UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumCompletedGoals() > 0 &&
                !EKGame.Pridevel.CheckpointReached())
            {
                target = CrashedTarget.goalsCompleted;
                updateTimer = true;
                timeWaiting = 2.0f;

                restartText.SetActive(false);
                restartButton.SetActive(false);
                UtilsMonoSceneSingleton<FEHUD>.Instance.CrashedButtons();
            }
        }

        if (target == CrashedTarget.slowDownHelp || target == CrashedTarget.tutorialAdvice)
        {
            // Speed up the timer for tutorial (greatly reduces the number of crashes while we wait for the tutorial message)
            timeWaiting += Time.deltaTime * 2;
        }
        else
        {
            // Every other target counts at normal speed; the timer only acts while updateTimer is
            // true.
            timeWaiting += Time.deltaTime;
        }

        // Clearing updateTimer in each branch makes every target act once; the help dialogs
        // restart the level through LeaveAcceleratorHelp.
        if (updateTimer && timeWaiting >= maxWaitTime)
        {
            if (target == CrashedTarget.goalsCompleted)
            {
                LeaveCrashed();
                updateTimer = false;
            }
            else if (target == CrashedTarget.slowDownHelp)
            {
                UIQuestionCharacter.Ask(Language.Get("AcceleratorHelpText"), Language.Get("ButtonOk"), UIQuestionCharacter.ButtonIcon.none, LeaveAcceleratorHelp,
                    UIQuestionCharacter.Character.mechanic, true, true);
                RenrivanMetrics.LogEvent("tutorial_let_go");
                updateTimer = false;
            }
            else if (target == CrashedTarget.tutorialAdvice)
            {
                UIQuestionCharacter.Ask(Language.Get("RotationTutorialHelp"), Language.Get("ButtonTryAgain"), UIQuestionCharacter.ButtonIcon.none, LeaveAcceleratorHelp,
                    UIQuestionCharacter.Character.mechanic, true, true);
                updateTimer = false;
            }
        }
    }

    /// <summary>
    /// Checked in priority order: a reached checkpoint wins over completed goals, which win over
    /// the rotation tutorial, which wins over acceleration help. CanRestart relies on this same
    /// order.
    /// </summary>
    public static CrashedTarget GetCrashedTarget()
    {
        if (EKGame.Pridevel.CheckpointReached())
        {
            return CrashedTarget.none;
        }

        if (UtilsMonoSceneSingleton<ChallengeMgr>.Instance.GetNumCompletedGoals() > 0)
        {
            return CrashedTarget.goalsCompleted;
        }

        if (LevelMgr.CurrentLevelSetup.PlayedRotationTutorial())
        {
            return CrashedTarget.tutorialAdvice;
        }
        if (NeedAccelerationHelp())
        {
            return CrashedTarget.slowDownHelp;
        }

        return CrashedTarget.none;
    }

    /// <summary>
    /// Any answer restarts the level.
    /// </summary>
    public static void LeaveAcceleratorHelp(int answer)
    {
        EKGameState.Restart(false);
    }

    public void OnRestart()
    {
        SoundMgr.KillCrashPropList();
        SoundMgr.MusicPlayer("StopMusic", false, 0);
        updateTimer = false;
        EKGameState.Restart(false);
    }

    /// <summary>
    /// With checkpoints owned, one is spent and the run rewinds. Otherwise up to three answers are
    /// built: advert if a video is ready, a purchase if the store item and its currency pack exist,
    /// and always Cancel.
    /// </summary>
    public void OnCheckpoint()
    {
        watchAdvert = 0;
        buyRetry = 0;
        buttons[0] = buttons[1] = buttons[2] = string.Empty;
        int numButtons = 0;
        if (CurrencyManager.Amount(Currencies.Checkpoints) == 0)
        {
            if (UtilsAdvertising.VideoAvailiable())
            {
                buttons[numButtons++] = Language.Get("BtnWatchAdvert");
                watchAdvert = numButtons;
            }

            PurchasableItem item = Unibiller.GetPurchasableItemById("pridevel.checkpointsa");
            if(item != null)
            {
                CurrencyIAP checkpointIAP = UtilsMonoSceneSingleton<IAPManager>.Instance.GetCurrencyIAP("pridevel.checkpointsa");
                if (checkpointIAP != null)
                {
                    buttons[numButtons++] = string.Format(Language.Get("BtnBuyChckpoints"), item.localizedPriceString, checkpointIAP.Amount);
                    buyRetry = numButtons;
                    // eventParams is reused between events, so "spent" is overwritten with the
                    // current total each time.
                    eventParams["spent"] = CurrencyManager.GetCurrency(Currencies.Checkpoints).Spent;
                    RenrivanMetrics.LogEvent("ViewBuyCheckpointOption", eventParams, false);
                }
            }
            
            buttons[numButtons++] = Language.Get("ButtonCancel");
        
            // The buttons stay hidden while the dialog is open; OnCheckpointAnswer, OnReward,
            // OnPurchaseFinished and OnAdvertClosed show them again.
            HideButtons();
            
            // More than one button means an advert or a purchase was offered next to Cancel;
            // otherwise a single OK dialog says neither is available.
            if (numButtons > 1)
            {
                string msg = Language.Get("BuyRetriesOrWatchAdvert");
                UIQuestionCharacter.Ask(msg, buttons[0], UIQuestionCharacter.ButtonIcon.none,
                buttons[1], UIQuestionCharacter.ButtonIcon.none, buttons[2], UIQuestionCharacter.ButtonIcon.none, OnCheckpointAnswer);
            }
            else
            {
                UIQuestionCharacter.Ask(Language.Get("RetriesNoShopOrAds"), Language.Get("ButtonOk"), UIQuestionCharacter.ButtonIcon.none, OnCheckpointAnswer);
            }

        }
        else
        {
                // Spending happens before the rewind, so the logged "spent" total includes this
                // checkpoint.
                CurrencyManager.Spend(Currencies.Checkpoints, 1, string.Empty);
                eventParams["spent"] = CurrencyManager.GetCurrency(Currencies.Checkpoints).Spent;
                RenrivanMetrics.LogEvent("SpentCheckpoint", eventParams, false);
                            DoCheckpoint();
        }

    }

    /// <summary>
    /// The replay button and its collider are touched only when their objects are active, and
    /// ShowButtons reverses the same two steps.
    /// </summary>
    private void HideButtons(bool immediate = false)
    {
        UtilsMonoSceneSingleton<FEHUD>.Instance.ShowHUDBtns(false, immediate);
        if (replayBtn != null && replayBtn.gameObject.activeSelf)
        {
            replayBtn.interactable = false;
        }

        if (replayBtnCollider != null && replayBtnCollider.gameObject.activeSelf)
        {
            replayBtnCollider.enabled = false;
        }
    }

    private void ShowButtons()
    {
        UtilsMonoSceneSingleton<FEHUD>.Instance.ShowHUDBtns(true);
        if (replayBtn != null && replayBtn.gameObject.activeSelf)
        {
            replayBtn.interactable = true;
        }

        if (replayBtnCollider != null && replayBtnCollider.gameObject.activeSelf)
        {
            replayBtnCollider.enabled = true;
        }
    }
    
    /// <summary>
    /// Re-enables the replay button and collider like ShowButtons, without touching the HUD
    /// buttons.
    /// </summary>
    private void ResetReplayButton()
    {
        if (replayBtn != null && replayBtn.gameObject.activeSelf)
        {
            replayBtn.interactable = true;
        }

        if (replayBtnCollider != null && replayBtnCollider.gameObject.activeSelf)
        {
            replayBtnCollider.enabled = true;
        }
    }
    
    /// <summary>
    /// Runs after any purchase finishes, whatever was bought, and refreshes the label and pulse
    /// from the current amount.
    /// </summary>
    private void OnPurchaseFinished()
    {
        ShowButtons();
        UpdateCheckpointBtn();
    }

    /// <summary>
    /// Accepts the reward when either the placement is this screen's video or the currency is
    /// checkpoints, then adds amount to the checkpoint total.
    /// </summary>
    private void OnReward(string placement, string currency, int amount)
    {
        if (placement == "CrashedCheckpoint" || currency == "Checkpoint")
        {
            CurrencyManager.Reward(Currencies.Checkpoints, amount, placement);
            Debug.Log("Crahsed.OnReward checkpoints = " + CurrencyManager.Amount(Currencies.Checkpoints) + " inc amount was " + amount);
            ShowButtons();
            UpdateCheckpointBtn();
        }
    }

    /// <summary>
    /// Restores the buttons whether or not a reward arrived.
    /// </summary>
    private void OnAdvertClosed()
    {
        Debug.Log("OnAdvertClosed");
        advertFinished = true;
        ShowButtons();
    }

    private void OnCheckpointAnswer(int answer)
    {
        Debug.Log("Answer " + answer);
        // Video availability is checked again because it can change while the dialog is open; if
        // none is ready, the buttons come back.
        if (answer == watchAdvert) // Watch Advert 
        {
            if (UtilsAdvertising.VideoAvailiable())
            {
                advertFinished = false;
                UtilsAdvertising.ShowVideo("CrashedCheckpoint");
            }
            else
            {
                ShowButtons();
            }
        }
        else if (answer == buyRetry) // Buy Retries
        {
            // The purchase result comes back through OnPurchaseFinished, which restores the
            // buttons.
            PurchasableItem item = Unibiller.GetPurchasableItemById("pridevel.checkpointsa");
            if(item != null)
            {
                IAPManager.InitiatePurchase(item.Id);
            }
        }
        else
        {
            ShowButtons();
        }
    }

    private IEnumerator PretendVideo()
    {
        yield return new WaitForSeconds(1.0f);
        UtilsAdvertising.onReward("Test", "Checkpoint", 1);
    }

    /// <summary>
    /// Rewinds to the reached checkpoint after stopping crash sounds and music and the timer.
    /// </summary>
    void DoCheckpoint()
    {
        SoundMgr.KillCrashPropList();
        SoundMgr.MusicPlayer("StopMusic", false, 0);
        updateTimer = false;
        EKGameState.Rewind();
    }

    /// <summary>
    /// goalsCompleted closes this screen and opens the next end-run screen. none rewinds if a
    /// checkpoint was reached, else restarts. The help targets return early without clearing the
    /// timer and leave the exit to their dialogs.
    /// </summary>
    public void LeaveCrashed()
    {
        SoundMgr.KillCrashPropList();
        SoundMgr.MusicPlayer("StopMusic", false, 0);
        if (target == CrashedTarget.goalsCompleted)
        {
            UtilsHistory.GoBack(0.0f, 0.0f);
            FETrophies.NextEndRunScreen();
        }
        else if (target == CrashedTarget.none)
        {
            if (EKGame.Pridevel.CheckpointReached())
            {
                EKGameState.Rewind();
            }
            else
            {
                EKGameState.Restart(false);
            }
        }
        else
        {
            return;
        }

        updateTimer = false;
    }

    void OnPress()
    {
        SoundMgr.MusicPlayer("StopMusic", false, 0);
        pressed = true;
    }

    /// <summary>
    /// After leaving, the restart button is hidden so it cannot fire a second exit.
    /// </summary>
    void OnRelease()
    {
        if (pressed)
        {
            LeaveCrashed();
            restartButton.SetActive(false);
        }
    }

    public static bool NeedAccelerationHelp()
    {
        // Returns false when the scoring object is null; the accelerator value must be below 1.0.
        EKPridevelStateAndScoring pridevelStateAndScoring = EKGame.Pridevel.Man.GetPridevelStateAndScoring();
        // Do this check for first level only so that we know they are new
        // to the game and it is the first time they have pressed accelerate.
        if (UtilsMonoSceneSingleton<LevelMgr>.Instance.GetNumLevelsCompleted() == 0 &&
            pridevelStateAndScoring != null && pridevelStateAndScoring.TimeAcceleratorLifted() < 1.0f)
        {
            return true;
        }

        return false;
    }
    
    // We can only restart if there is no other message due to be shown
    public static bool CanRestart()
    {
        return GetCrashedTarget() == CrashedTarget.none;
    }

    /// <summary>
    /// True from EnterCashed until 0.3 seconds on screen pass or the screen is left.
    /// </summary>
    public static bool IsAboutToShow()
    {
        return isAboutToShow;
    }
}
