/*
 * Plays the intro animation and then moves to the main scene. Entering turns off the camera
 * clearing and starts a coroutine. The coroutine reads and then sets the "ShownIntro" flag, shows
 * the skip element only on repeat viewings, and turns on the animator's Play flag after the frame
 * ends. The animation-driven cameraClearing field switches the camera clear mode and the
 * background. Main is reached either when the animation calls OnAnimEnd or by a touch on a repeat
 * viewing, and canGoToMain makes sure only one of these acts. Leaving keeps the intro out of
 * history and stops the animator.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class FEIntro : MonoBehaviour
{
    public Camera cam;
    public Transform sunRotation;
    public GameObject skipVisibility;
    Animator anim;
    public bool cameraClearing;

    static public FEIntro instance = null;
    void Awake()
    {
        instance = this;
        anim = GetComponent<Animator>();
    }
    void OnDestroy()
    {
        instance = null;
    }
    void OnDidApplyAnimationProperties()
    {
        // The background and sun are changed only while the current history scene is "Intro".
        cam.clearFlags = cameraClearing ? CameraClearFlags.Skybox : CameraClearFlags.Color;
        if (UtilsHistory.CurrentHistory() && UtilsHistory.CurrentHistory().name == "Intro")
        {
            EKBackground.SetVisible(!cameraClearing);
            if (cameraClearing)
            {
                EKBackground.HideStars();
                sunRotation.rotation = EKBackground.GetRotation();
            }
        }
    }

    void OnEnter()
    {
        cameraClearing = false;
        OnDidApplyAnimationProperties();
        anim.SetBool("Play", false);
        StartCoroutine(Play());
    }

    void Update()
    {
        // Skipping by touch works only for a player who has seen the intro before.
        if (watchedIntro && canGoToMain && EKControl.ScreenTouched())
        {
            UtilsMonoSceneSingleton<SoundMgr>.Instance.SplashStop();
            canGoToMain = false;
            UtilsHistory.GoTo("Main", 0f, 0f); // no need to delay loading as there will be a delay before main menu appears anyway
        }
    }
    
    private bool canGoToMain = false;
    private bool watchedIntro = false;
    IEnumerator Play()
    {
        anim.speed = 1.0f;
        canGoToMain = true;
        watchedIntro = TDPlayerPrefs.GetInt("ShownIntro",0)==1;
        skipVisibility.SetActive(watchedIntro);
        if(watchedIntro==false)
            TDPlayerPrefs.SetInt("ShownIntro",1);;

        // The Play flag, set false in OnEnter, is turned on only after this frame ends.
        yield return new WaitForEndOfFrame();
        anim.SetBool("Play", true);
    }

    void OnBeginLeave()
    {
        UtilsHistory.DoNotLeaveSceneInHistory();
    }
    void OnLeave()
    {
        // Freezes the animation and blocks any further scene change from this object.
        anim.speed = 0.0f;
        canGoToMain = false;
    }

    public void OnAnimEnd()
    {
        if (canGoToMain)
        {
            canGoToMain = false;
            UtilsHistory.GoTo("Main", 0f, 0f);
        }
    }

}
