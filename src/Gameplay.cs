/*
 * HUD behaviours for a run. A coin counter tweens its shown value toward the collected total and
 * pays collected coins into the currency store. A score counter adds up scoring events. Three
 * forwarders relay UI cancel, press and release to another object by SendMessage. A timer ticks
 * while running, can count down against a target and keeps a checkpoint time. Each component
 * subscribes to static game events in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

using System;

using TMPro;

public class FEHUDCoins : MonoBehaviour
{
    private UIText coinText;
    /// <summary>
    /// coinTotal is the coins collected this run, visualTotal is the number currently shown while
    /// tweening, and awardedTotal is the part of coinTotal already paid to CurrencyManager.
    /// </summary>
    private int coinTotal;
    private int visualTotal;
    private int awardedTotal;
    private AbstractGoTween tween;
	
    public GoEaseType coinEase = GoEaseType.CircInOut;
    public bool showTotal = true;
	
	public int CoinTotal { get { return coinTotal; } }
	
	/// <summary>
	/// Pays only the coins not yet awarded. With coinTotal 30 and awardedTotal 10 it rewards 20 and
	/// sets awardedTotal to 30, so a second call rewards nothing.
	/// </summary>
	public void AwardCoins(string reason)
	{
        int tot = coinTotal - awardedTotal;
        awardedTotal = coinTotal;
        if (tot > 0)
            CurrencyManager.Reward(Currencies.Coins, tot, reason);
    }
    
    public int VisualTotal
	{
        get { return visualTotal; }
        // Tweens drive this setter by the name "VisualTotal", so each tween step also refreshes
        // the text.
        set { visualTotal = value; UpdateCoinText(visualTotal); }
    }

    void Awake()
    {
        LevelPickup.onPickup += CoinGrabbed;
        EKGameState.onRestart += Restart;
        coinText = this.GetComponent<UIText>();
        awardedTotal = 0;
        coinTotal = 0;
        VisualTotal = 0;
    }

    void OnDestroy()
    {
        LevelPickup.onPickup -= CoinGrabbed;
        EKGameState.onRestart -= Restart;
    }

    void Start()
    {
        Restart();
    }

    /// <summary>
    /// Outstanding coins are paid before the totals are zeroed, so an interrupted run still keeps
    /// its coins. When called from Start the totals are still zero, so nothing is rewarded.
    /// </summary>
    private void Restart()
    {
        AwardCoins("Restart");
        awardedTotal = 0;
        coinTotal = 0;
        VisualTotal = 0;
        if (tween != null)
        {
            tween.destroy();
            tween = null;
        }
    }


    /// <summary>
    /// Each grab animates the counter over 0.25 s; the pickup count and position are not used.
    /// </summary>
    private void CoinGrabbed(int value, int numLevelPickups, Vector3 position)
    {
        AwardCoins(value, 0.25f, null);
    }

    /// <summary>
    /// Jumps the shown value by amount, then eases it back to where it started, leaving coinTotal
    /// unchanged. E.g. shown 50 and amount 10 jumps to 60, then settles on 50 after 0.25 s.
    /// </summary>
    public void UpdateCoinLoss(int amount)
    {
        int start = VisualTotal;
        VisualTotal += amount;

        if (tween != null)
        {
            tween.destroy();
            tween = null;
        }

        tween = Go.to(this, 0.25f, new GoTweenConfig().intProp("VisualTotal", start).setEaseType(coinEase));
    }

    /// <summary>
    /// Any running tween is destroyed so only one drives VisualTotal. With duration 0 or less the
    /// display snaps at once and onComplete receives null instead of a tween.
    /// </summary>
    public void AwardCoins(int coins, float duration, Action<AbstractGoTween> onComplete = null)
    {
        coinTotal += coins;
        if (tween != null)
        {
            tween.destroy();
            tween = null;
        }
        if (duration > 0f)
        {
            tween = Go.to(this, duration, new GoTweenConfig().intProp("VisualTotal", coinTotal).setEaseType(coinEase));
            if (onComplete != null)
                tween.setOnCompleteHandler(onComplete);
        }
        else
        {
            VisualTotal = coinTotal;
            if (onComplete != null)
                onComplete(null);
        }
    }

    public void CompleteTween()
    {
        if (tween != null)
        {
            tween.destroy();
            tween = null;
        }

        VisualTotal = coinTotal;
    }

    /// <summary>
    /// With showTotal, the stored coin balance is added, minus the coins already awarded this run,
    /// so nothing is counted twice. E.g. a balance of 500 that includes 20 awarded this run, and a
    /// total of 30, shows 510.
    /// </summary>
    public void UpdateCoinText(int total)
    {
        if (coinText != null)
        {
            if (showTotal)
                total += CurrencyManager.GetCurrency(Currencies.Coins).Amount - awardedTotal;

            coinText.Text = Formatter.FormatNumber(total);
        }
    }
}

public class FEHUDScore : MonoBehaviour
{
    private UIText scoreText;
    private int scoreTotal;

    public int ScoreTotal
    {
        get { return scoreTotal; }
        // The setter refreshes the text, so the += in PointsScored updates the display too.
        set { scoreTotal = value; UpdateScoreText(scoreTotal); }
    }

    void Awake()
    {
        EKPridevelStateAndScoring.onPointsScored += PointsScored;
        EKGameState.onRestart += Restart;
        scoreText = this.GetComponent<UIText>();
        ScoreTotal = 0;
    }

    void OnDestroy()
    {
        EKPridevelStateAndScoring.onPointsScored -= PointsScored;
        EKGameState.onRestart -= Restart;
    }

    void Start()
    {
		ScoreTotal = 0;
    }

    private void Restart()
    {
        ScoreTotal = 0;
    }

    private void PointsScored(int points)
    {
        ScoreTotal += points;
    }

    public void UpdateScoreText(int total)
    {
        if (scoreText != null)
            scoreText.Text = total.ToString();
    }
}

public class FEHUDSendMessageOnCancel : MonoBehaviour
{
    public string message;

    public GameObject receiver;

    /// <summary>
    /// Calls the method named by message on receiver, passing the UIUser along.
    /// </summary>
    private void OnCancel(UIUser user)
    {
        receiver.SendMessage(message, user);
    }
}

public class FEHUDSendMessageOnPress : MonoBehaviour
{
    public string message;

    public GameObject receiver;

    /// <summary>
    /// Forwards a press the same way as the cancel forwarder.
    /// </summary>
    private void OnPress(UIUser user)
    {
        receiver.SendMessage(message, user);
    }
}

public class FEHUDSendMessageOnRelease : MonoBehaviour
{
    public string message;

    public GameObject receiver;

    /// <summary>
    /// Forwards a release the same way as the cancel forwarder.
    /// </summary>
    private void OnRelease(UIUser user)
    {
        receiver.SendMessage(message, user);
    }
}

public class FEHUDTimer : MonoBehaviour
{
    private TextMeshPro timeText;

    public bool thisTimerCountsDown = false;
    public UIText trophytimeText;
    public TextMeshPro trophytimeTextTMPro;

    public float targetTime;
    public Color positive = new Color(1f, 1f, 1f, 1f);
    public Color negative;

    /// <summary>
    /// timeTotal is the unrounded elapsed seconds. checkpointTime is the value saved by Checkpoint.
    /// unreportedPlayTime is the play time not yet added to EKGameState.PlayTime.
    /// </summary>
    private bool timeTicking;
    private float timeTotal;
    private float checkpointTime;
    private float unreportedPlayTime;
    private System.Text.StringBuilder timeString = new System.Text.StringBuilder(12);
    private Color currentTimeColour;

    public void IncrementTime(float delta)
    {
        timeTotal += delta;
        UpdateTimeText(TimeTotal);
    }

    public float TimeTotal
    {
        // Rounds to hundredths, e.g. 12.347 becomes 1234.7, then 1235, then 12.35.
        get { return (Mathf.Round(timeTotal * 100f)) / 100f; }
        set { timeTotal = value; UpdateTimeText(TimeTotal); }
    }

    void Awake()
    {
        EKGameState.onRestart += Restart;
        EKGameState.onEndRunGrounded += StopTimer;
        EKGameState.onCrash += RagdollCrashed;
        EKTutorialFade.onSetFade += TutorialTimerColourCallback;
        timeText = this.GetComponent<TextMeshPro>();
        TimeTotal = 0f;
    }

    void OnDestroy()
    {
        EKGameState.onRestart -= Restart;
        EKGameState.onEndRunGrounded -= StopTimer;
        EKGameState.onCrash -= RagdollCrashed;
        EKTutorialFade.onSetFade -= TutorialTimerColourCallback;
    }

    void Start()
    {
        // Start uses trophytimeText directly, so it must be assigned.
        trophytimeTextTMPro = trophytimeText.GetComponent<TextMeshPro>();

        TimeTotal = 0f;

		SoundMgr.MusicPlayer("StopMusic", false, 0f);
    }

    void Update()
    {
        // Play time is gathered separately, so StopTimer can add it to PlayTime in one step.
        if (timeTicking)
        {
            IncrementTime(Time.deltaTime);
            unreportedPlayTime += Time.deltaTime;
        }
    }

    private void Restart()
    {
        StopTimer();
        TimeTotal = 0f;

		SoundMgr.MusicPlayer("StopMusic", false, 0f);
    }

    public void StartTimer()
    {
        // In the tutorial the clock stays stopped, but the audio setup below still runs.
        if (!EKTutorial.IsInTutorial)
            timeTicking = true;

		// Starting the game.
		SoundMgr.AudioClearUp("GameStart", gameObject);
		SoundMgr.audioGameState = null;   

        SoundMgr.PlayStinger("InGameAward", true);
        SoundMgr.MusicPlayer("StopMusic", false, 0f);

        SoundMgr.allowAudioPropTriggers = true;

        // flag reset for jump sfx.
        SoundMgr.lastJumpAudioFlag = false;
    }

    private void RagdollCrashed(Vector2 ragdollPosition, int currentBikeID)
    {
        StopTimer();
    }

    /// <summary>
    /// Reached on restart, on a grounded run end and on a crash. Pending time is added once and
    /// then zeroed, so repeated calls never count it twice.
    /// </summary>
    private void StopTimer()
    {
        timeTicking = false;
        EKGameState.PlayTime += unreportedPlayTime;
        unreportedPlayTime = 0f;
    }

    public void PauseTimer(bool doPause)
    {
        // Unlike StopTimer, pausing does not add pending play time to PlayTime.
        timeTicking = !doPause;
    }

    public void UpdateTimeText(float total)
    {
        if (timeText != null)
        {
            // A countdown shows the target minus the elapsed time; with targetTime 0 it counts up
            // instead. The trophy text always shows the time left against the target.
            if (thisTimerCountsDown && targetTime != 0f)
                SetTimeAsString(timeText, targetTime - total);
            else
                SetTimeAsString(timeText, total);

            if (targetTime != 0f && trophytimeTextTMPro != null)
                SetTimeAsString(trophytimeTextTMPro, targetTime - total);
        }
    }

    public void SetTimeAsString(TextMeshPro uiText, float time)
    {
        // Reuses one StringBuilder so that formatting each frame allocates only the final string.
        timeString.Length = 0;

        if (time < 0f)
        {
            time = -time;
            timeString.Append('-');
            currentTimeColour = negative;
        }
        else
        {
            currentTimeColour = positive;
        }

        // Works in hundredths. 75.678 gives 7567, then 1 minute, leaving 1567, which prints
        // "01:15:67". A time of -3.5 prints "-00:03:50" in the negative colour. Only the last two
        // digits of the minutes are shown.
        int timeint = Mathf.FloorToInt(time * 100f), minHundreds = timeint / (60 * 100);
        timeint -= minHundreds * 60 * 100;

        timeString.Append((char)((minHundreds % 100) / 10 + '0'));
        timeString.Append((char)((minHundreds % 10) + '0'));

        timeString.Append(':');

        timeString.Append((char)((timeint % (100 * 100)) / (10 * 100) + '0'));

        timeString.Append((char)((timeint % (10 * 100)) / (1 * 100) + '0'));

        timeString.Append(':');

        timeString.Append((char)((timeint % (1 * 100)) / (10) + '0'));

        timeString.Append((char)((timeint % 10) + '0'));

        // Multiplied by the tutorial fade colour so the timer fades along with the tutorial.
        uiText.color = currentTimeColour * EKTutorialFade.CurFadeCol;
        uiText.text = timeString.ToString();
        return;
    }

    private void TutorialTimerColourCallback(float fade)
    {
        // Only the main time text is refaded here.
        timeText.color = currentTimeColour * fade;
    }

    public void Checkpoint()
    {
        // Stores the unrounded total.
        checkpointTime = timeTotal;
    }

    /// <summary>
    /// Resumes ticking whether or not the tutorial is running, unlike StartTimer.
    /// </summary>
    public void RestoreCheckpoint()
    {
        TimeTotal = checkpointTime;
        timeTicking = true;
    }
}
