/*
 * Boots the game from the splash scene. Awake sets the frame rate and initialises the text back
 * ends. Start logs device info, starts crash reporting and a loading metric, then waits for the
 * AllLoaded scene before going to the intro or the main screen. On leaving, the splash drops out
 * of history and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class FESplash : MonoBehaviour {
	public GameObject loadIntro;
	public UIText loading;
	public bool showIntro = true;
	public static bool showingIntro = false;

	void Awake() {
		Application.targetFrameRate = 60;
		showingIntro = loadIntro;

		UITextTextMeshPro.Init();
		UITextTextMeshProNG.Init();
		UITextUGUI.Init();

	}
	void Start () {
		Debug.Log("deviceModel = " + SystemInfo.deviceModel);
		Debug.Log("deviceName = " + SystemInfo.deviceName);
		Debug.Log("deviceType = " + SystemInfo.deviceType);

		Renrivan.UIInputType Input = Renrivan.UIInputType.Instance;
		Input.hadController = false;

		FEVersion.LoadVersion();
		UnityEngine.CrashLog.CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID", "119", SystemInfo.deviceUniqueIdentifier);
		StartCoroutine(StartLoadMetric());

		if(showIntro) {
			loadIntro.SetActive(true);
		}

		UtilsHistory.GoTo("Splash");

		UtilsScene.CallWhenLoaded("AllLoaded", AllLoaded);
	}

	IEnumerator StartLoadMetric() {
		// Starts the timed loading event at the end of the first frame; AllLoaded ends it.
		yield return new WaitForEndOfFrame();
		RenrivanMetrics.LogEvent("Loading", null, true);
	}

	void AllLoaded(object userData) {
		RenrivanMetrics.EndEvent("Loading");
			
		if(showIntro) {
			UtilsHistory.GoTo("Intro", 0, 0);
		} else {
			UtilsHistory.GoTo("Main");
		}
	}

	void OnBeginLeave() {
		UtilsHistory.DoNotLeaveSceneInHistory();
	}

	void OnLeave() {
		Destroy(gameObject);
	}

}
