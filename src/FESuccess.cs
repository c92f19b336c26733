/*
 * Runs the level-complete results screen. OnEnter shows the run time, awards the coins collected
 * in the level and picks texts based on the best trophy. OnNext either shows a gold tip or calls
 * AfterThis, which sets the static leaving flag and moves on. While leaving, transition offset
 * changes move the HUD and crop the game camera until that camera is switched off.
 */
using UnityEngine;

public class FESuccess : MonoBehaviour
{
	public UIText timeText;
	public GameObject bestTimeVisible;
	public GameObject completedInVisible;
	public UIText completedInText;
	public UIText successText;
	public Animator animator;

	[System.NonSerialized] public UIScreenTransitionCamera gameCamTransition = null;
	Vector3 gameOff = new Vector3(0, 2000, 0);

	void Awake() {
		gameCamTransition = EKGame.LevelFollowMan.GetComponent<UIScreenTransitionCamera>();
	}
	void OnEnable() {
		GetComponent<UIScreenTransition>().onOffsetChanged += OffsetChanged;
	}
	void OnDisable() {
		GetComponent<UIScreenTransition>().onOffsetChanged -= OffsetChanged;
	}
	static bool leaving = false;

	void OnEnter() {
		animator.SetTrigger("Show");
		leaving = false;
		float runTime = UtilsMonoSceneSingleton<FEHUD>.Instance.time.TimeTotal;
		timeText.Text = Formatter.FormatTime(runTime);
		string bestTime = Formatter.FormatTime(LevelMgr.CurrentLevel.BestTime);

		//This awards all coins gathered from the level
		UtilsMonoSceneSingleton<FEHUD>.Instance.coins.AwardCoins("Results");

		// Times are compared as formatted strings, so a run that matches the best time at the
		// shown precision counts as the best.
		bool isSameTime = LevelMgr.ShowPB() && bestTime.CompareTo(timeText.Text) == 0;
		bestTimeVisible.SetActive(isSameTime);
		completedInVisible.SetActive(!isSameTime);

		// Below gold, the text names the next trophy to aim for; any other trophy value falls
		// through to the default success text.
		switch(LevelMgr.CurrentLevel.BestTrophy) {
		case LevelDef.Trophies.None:
			successText.Text = Language.Get("GoFaster");
			completedInText.Text = Language.Get("ForBronze");
			break;
		case LevelDef.Trophies.Bronze:
			successText.Text = Language.Get("GoFaster");
			completedInText.Text = Language.Get("ForSilver");
			break;
		case LevelDef.Trophies.Silver:
			successText.Text = Language.Get("GoFaster");
			completedInText.Text = Language.Get("ForGold");
			break;
		default:
			successText.Text = Language.Get("Success");
			completedInText.Text = Language.Get("CompletedIn");
			break;
		}
	}

	void OnLeave() {
		animator.SetTrigger("Hide");
	}

	public void OnNext() {
		if(EKTutorial.ShouldShowGoldTip()) {
			EKTutorial.ShowGoldTip();
		} else {
			AfterThis();
		}
	}

	public static void AfterThis() {
		leaving = true;
		FEGoalsComplete.NextEndRunScreen();
	}

	void OffsetChanged(float offset, UIScreenTransition st) {
		if(leaving) {
			// Doubling makes the exit finish halfway through the screen transition. For example,
			// an offset of -0.5 becomes -1, which resets the crop, disables the camera and clears
			// leaving.
			offset = Mathf.Clamp(offset*2, -1, 1);
			UtilsMonoSceneSingleton<FEHUD>.Instance.Transition(offset);

			gameCamTransition.UpdateCrop(offset, gameOff, false, false, false);

			if(offset<=-1) {
				gameCamTransition.UpdateCrop(0, gameOff, false, false, false);
				gameCamTransition.GetComponent<Camera>().enabled = false;
				EKGame.SwitchLevelCamera(false);
				leaving = false;
			}
		}
	}

}
