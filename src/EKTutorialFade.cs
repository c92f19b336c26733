/*
 * Darkens visuals by a fade amount from 0 to 1. SetFade sets a global shader grey of 1 minus fade,
 * then passes the amount to the HUD fade and to any onSetFade listener, and tints the level camera
 * background. The static constructor applies zero fade when the class is first used.
 */
using UnityEngine;

public class EKTutorialFade : MonoBehaviour {

	[Range(0f, 1f)]
	public float fade = 0.5f;

	public static int id = -1;

	public static System.Action<float> onSetFade = null;

	static Color curFadeColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	public static Color CurFadeCol
	{
		get { return curFadeColor; }
	}

	void OnValidate() {
		SetFade(fade);
	}

	void Start(){
		OnValidate();
	}

	static EKTutorialFade() {
		SetFade(0f);
	}

	public static void SetFade(float fade) {
		if (id == -1) {
			id = Shader.PropertyToID("_TutorialFade");
		}

		// For example, a fade of 0.25 gives a grey of 0.75, and alpha stays 1.
		curFadeColor.r = curFadeColor.g = curFadeColor.b = 1f - fade;
		Shader.SetGlobalColor(id, curFadeColor);

		if (FEHUD.Exists()) {
			FEHUD.Instance.fade.Fade(fade);
		}

		if (onSetFade != null) {
			onSetFade(fade);
		}
		
		Camera levelCam = EKGame.LevelCamera;
		if (levelCam != null && LevelMgr.levelBackground != null) {
			levelCam.backgroundColor = LevelMgr.levelBackground.backgroundColour * curFadeColor;
		}
	}
}
