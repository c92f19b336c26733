/*
 * Drives the main menu. The animated logo intro plays only on the first entry per run, and social
 * features are set up once after the screen has finished entering. The back shortcut asks before
 * quitting.
 */
using UnityEngine;

public class FEMain : MonoBehaviour {

	public GameObject logo;
	/// <summary>
	/// Static, so the intro plays once per application run however often the menu is re-entered.
	/// </summary>
	static public bool shownIntro = false;
	private Animator anim;
	private float allowBackToMenu;

	void Awake ()
	{
		anim = GetComponent<Animator>();
	}
	
	public static bool initialisedSocialFeatures = false;
	
	public void OnEnter () {
		RenrivanMetrics.LogEvent("mainmenu_appear");
		EKBackground.EnsureVisible();
		anim.SetBool("IntroShow", !shownIntro);
		anim.SetBool("IntroShown", shownIntro);
		// Only the first entry ever is flagged, because the counter is stored as 1 and never
		// raised.
		bool firstTime = TDPlayerPrefs.GetInt("NumTimesMainEntered", 0) == 0;
		anim.SetBool("IsFirstTime", firstTime);
		
		if (firstTime)
			TDPlayerPrefs.SetInt("NumTimesMainEntered", 1);
		// The logo starts at zero scale, presumably for the intro animation to grow it.
		if (!shownIntro)
			logo.transform.localScale = Vector3.zero;
		shownIntro = true;
		SoundMgr.PlayStinger("SplashLogoHit", true);
		
		SoundMgr.MusicPlayer("MenuMusic", false);
		RenrivanAskRate.AskForRatings();
	}
	
	void OnScreenTransitionEnterComplete()
	{
		if (!initialisedSocialFeatures)
		{
			SetupSocialFeatures();
		}
	}
	
	public void OnGainFocus() {
	}

	public void OnLoseFocus() {
	}

	public void OnLeave() {
		if (FEIntro.instance != null)
			Destroy(FEIntro.instance.gameObject);
			
		Resources.UnloadUnusedAssets();
	}

	public void OnLevelUpProfile()
	{
		System.Action callback = FinishedLevelUp;
		UtilsHistory.GoTo("Profile", callback);
	}
	
	public void FinishedLevelUp()
	{
		UtilsHistory.GoBack();
	}
	
	public static void SetupSocialFeatures()
	{
		if (initialisedSocialFeatures)
			return;
		
		UtilsMonoSceneSingleton<InitSocialFeatures>.Instance.Setup();
		
		initialisedSocialFeatures = true;
	}
	
	public void Update()
	{
		// Ignores the back shortcut unless this menu is the current history screen, and clears the
		// flag so one press asks only once.
		if (UtilsHistory.CurrentHistory() != gameObject)
			return;
		
		if (RenrivanBackShortcut.pressed) {
			RenrivanBackShortcut.pressed = false;
			UIQuestionCharacter.Ask(Language.Get("QuitAreYouSure"), Language.Get("ButtonCancel"), UIQuestionCharacter.ButtonIcon.none, Language.Get("ButtonQuit"), UIQuestionCharacter.ButtonIcon.none, OnQuitAnswer, UIQuestionCharacter.Character.mechanic);
		}
	}
	
	void OnQuitAnswer(int answer)
	{
		// Only answer 2 quits the application; any other answer does nothing.
		if (answer == 2)		{
			Application.Quit();
		}
	}
}
