/*
 * Shows an intro screen before a jump. Awake subscribes to game-state events and OnDestroy removes
 * them. A jump-intro event with true fills the labels from the current level, starts the pre-event
 * music and activates the screen. Every call plays a stinger and, while the object is active, sets
 * the animator's Show flag. Pause, restart and quit all hide the screen, and IntroHidden
 * deactivates it.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class FEJumpIntroduction : MonoBehaviour
{
    public UIText obstacleText, locationText, yearText, dateText, distanceText;
    public GameObject jumpIntroScreen;
    public GameObject[] hideAtStart;
    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
        EKGameState.onJumpIntro += ShowJumpIntro;
        EKGameState.onPause += Pause;
        EKGameState.onRestart += Resume;
        EKGameState.onQuit += Resume;

        // Objects listed in hideAtStart are turned off on load and again each time the intro is
        // shown.
        HideAtStart();

        jumpIntroScreen.SetActive(false);
    }
    void OnDestroy()
    {
        EKGameState.onJumpIntro -= ShowJumpIntro;
        EKGameState.onPause -= Pause;
        EKGameState.onRestart -= Resume;
        EKGameState.onQuit -= Resume;
    }

    private void SetupJumpIntro()
    {
        locationText.Text = LevelMgr.CurrentLevel.Location;
        yearText.Text = LevelMgr.CurrentLevel.Year;
        dateText.Text = LevelMgr.CurrentLevel.Date;
        distanceText.Text = LevelMgr.CurrentLevel.Distance;
        obstacleText.Text = LevelMgr.CurrentLevel.Obstacle;

        SoundMgr.MusicPlayer("PreEventSplash", true, 0f);
    }

    private void ShowJumpIntro(bool show)
    {
        // The stinger also plays when hiding, including on pause, restart and quit.
        SoundMgr.PlayStinger("JumpIntroStinger", true);

        if (show)
        {
            SetupJumpIntro();
            jumpIntroScreen.SetActive(true);
            HideAtStart();
        }

        // The animator is driven only while this object is itself active.
        if (gameObject.activeSelf)
            anim.SetBool("Show", show);
    }

    void HideAtStart()
    {
        for (int i = 0; i < hideAtStart.Length; i++)
        {
            hideAtStart[i].SetActive(false);
        }
    }

    void Pause(bool pause)
    {
        ShowJumpIntro(false);
    }

    void Resume()
    {
        ShowJumpIntro(false);
    }

    public void IntroHidden()
    {
        jumpIntroScreen.SetActive(false);
    }
}
