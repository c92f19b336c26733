using System;
using UnityEngine;

/// <summary>
/// Builds what the game's scenes hold and sets it going, as the Unity player does when it loads
/// them: the boot scene (cameras, managers, sound, pop-up frame, dialogs, splash) first, then the
/// game's content ("GameData") and the menu screens, then the "AllLoaded" marker that tells the
/// splash that loading is over.
/// </summary>
public static class GameStart
{
	public static void Boot()
	{
		BootScene();
		// The menu scenes arrive a frame after the splash, as an additive load would.
		EngineLoop.Step();
		LevelScreens.Cameras();
		GameData.Build();
		ProgressScreens.Build();
		MenuScenes();
		LevelScreens.Build();
		RunScreens.Build();
		LevelObjects.Screens();
		ServiceScreens.Build();
		Scene("AllLoaded", false);
	}

	static void BootScene()
	{
		ProgressScreens.Assets();

		Camera gameCamera = new GameObject("GameCamera").AddComponent<Camera>();
		gameCamera.tag = "MainCamera";
		new GameObject("GUICamera").AddComponent<Camera>();
		new GameObject("GUIBarCamera").AddComponent<Camera>().gameObject.AddComponent<FEGUIBarCam>();

		// Fabric's configuration: the events set to loop, the ones the game stops (music pieces, the
		// engine and throttle, flames, the coin counter, skid, the ramp's drama and the crowd).
		Fabric.EventManager.Instance.loops.UnionWith(new[] { "MenuMusic", "Menu2Loop", "Menu3Loop", "TrophyMusic", "LevelUpMusic", "PreEventSplash",
			"Engine", "ThrottleUp", "ThrottleDown", "ThrottleMax", "FlameLoop", "CounterLoop1", "Skid", "PreRampDrama", "Crowd" });
		Scene("SoundManager", true, typeof(SoundMgr));
		GameObject managers = Scene("Managers", true, typeof(IAPManager), typeof(InitSocialFeatures), typeof(RenrivanBackShortcut), typeof(UIRegisterDisableInputDuringGoTos),
			typeof(RenrivanMetricsUnity), typeof(RenrivanMetricsFacebook), typeof(RenrivanMetricsFlurryAndroid), typeof(RenrivanMetricsInsights),
			typeof(UnityEngine.EventSystems.EventSystem), typeof(UIPointerInputModule));
		// The managers hold the UI's event system, with what a pad has selected; the highlight
		// manager lights the selected button, and the highlights it holds are its own state, not wired.
		managers.AddComponent<UIHighlightManager>();

		GameObject popUp = Scene("PopUp", false, typeof(UIPopUp));
		UIPopUpBorder border = Placeholders.Fill(new GameObject("Border").AddComponent<UIPopUpBorder>());
		border.transform.SetParent(popUp.transform, false);
		popUp.GetComponent<UIPopUp>().border = border;

		GameObject question = Scene("QuestionCharacter", false, typeof(UIScreenTransition), typeof(UIQuestionCharacter));
		UIQuestionCharacter character = question.GetComponent<UIQuestionCharacter>();
		character.characters = new UIQuestionCharacter.CharacterDef[] { new UIQuestionCharacter.CharacterDef { objects = new GameObject[1] }, new UIQuestionCharacter.CharacterDef { objects = new GameObject[1] } };
		character.buttonIcons = new Sprite[Enum.GetValues(typeof(UIQuestionCharacter.ButtonIcon)).Length];
		character.buttons = new UIQuestionCharacter.Button[3];
		Placeholders.Fill(character);

		GameObject dialog = Scene("Question", false, typeof(UIQuestion));
		dialog.GetComponent<UIQuestion>().buttons = new UIQuestion.Button[3];
		Placeholders.Fill(dialog.GetComponent<UIQuestion>());
		Scene("Processing", false, typeof(UIProcessing));

		Scene("Splash", true, typeof(FESplash));
	}

	static void MenuScenes()
	{
		// The intro's animation events play its engine, music and stingers through FEIntroSound;
		// its sun fades into the menu backdrop.
		Scenery.IntroSun(Scene("Intro", false, typeof(Animator), typeof(FEIntro), typeof(FEIntroSound)).GetComponent<FEIntro>());
		GameObject main = Scene("Main", false, typeof(Animator), typeof(FEMain));
		// The version in the main menu, with the build's tag after it.
		GameData.Part(main.transform, "Version", typeof(TMPro.TextMeshPro), typeof(UIText), typeof(FEVersion), typeof(VersionPostFix));
		ShopScreens.Build();
	}

	/// <summary>
	/// A scene root is built inactive so its components are wired before they wake, as a loaded
	/// scene's are; then it wakes, and screens other than the boot ones are hidden until shown.
	/// </summary>
	public static GameObject Scene(string name, bool visible, params Type[] components)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		root.AddComponent<UtilsScene>();
		foreach (Type type in components)
		{
			Component component = root.GetComponent(type) ?? root.AddComponent(type);
			if (component is MonoBehaviour)
				Placeholders.Fill(component);
		}
		root.SetActive(true);
		root.SetActive(visible);
		return root;
	}

	/// <summary>
	/// A menu's default button: with a pad, or before the screen has been touched, the menu selects
	/// it, and its glow pulses while it is selected.
	/// </summary>
	public static void DefaultButton(GameObject screen, GameObject button)
	{
		screen.AddComponent<UIDefaultButton>().defaultSelection = button;
		UIHighlight highlight = button.AddComponent<UIHighlight>();
		highlight.linkID = "";
		highlight.graphics = new UnityEngine.UI.Graphic[] { Child<UnityEngine.UI.Image>(button.transform, "Highlight", false) };
	}

	/// <summary>
	/// A UI child of parent with the script given, its inspector fields filled with blanks unless
	/// the caller wires them.
	/// </summary>
	public static T Child<T>(Transform parent, string name, bool fill = true) where T : Component
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		T component = go.AddComponent<T>();
		return fill ? Placeholders.Fill(component) : component;
	}
}
