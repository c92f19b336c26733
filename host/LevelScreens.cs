using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screens of choosing and playing a level, as the game's scenes hold them: the level lists
/// ("Levels", "SubLevels"), "LoadingLevel", the in-game "HUD" with its buttons, "Pause", and the
/// end of a run ("Trophies", "Success", "Results"); and the two cameras the run is seen through.
/// The GUI camera looks at the HUD one world unit to a pixel, so a finger on the screen lands on
/// the HUD button under it, through the game's UIUser.
/// </summary>
public static class LevelScreens
{
	const int uiLayer = 5;

	/// <summary>
	/// The level camera follows the rider and leaves the GUI layer to the GUI camera; both slide
	/// with the screens and are found by name.
	/// </summary>
	public static void Cameras()
	{
		Camera(GameObject.Find("GameCamera"), ~(1 << uiLayer), typeof(EKFollowMan));
		Camera(GameObject.Find("GUICamera"), 1 << uiLayer, typeof(UICamera), typeof(UIUser), typeof(TouchToUIUser)).orthographicSize = UnityEngine.Screen.height / 2f;
	}

	static Camera Camera(GameObject go, int cullingMask, params Type[] components)
	{
		go.SetActive(false);
		Camera camera = go.GetComponent<Camera>();
		camera.orthographic = true;
		camera.cullingMask = cullingMask;
		go.transform.position = new Vector3(0f, 0f, -10f);
		go.AddComponent<UtilsPrefabSingleton>();
		go.AddComponent<UIScreenTransitionCamera>();
		foreach (Type type in components)
			Placeholders.Fill(go.AddComponent(type));
		go.SetActive(true);
		return camera;
	}

	public static void Build()
	{
		LevelList("Levels");
		LevelList("SubLevels");
		Wake(Screen("LoadingLevel", typeof(FELoadingLevel), typeof(FELoadGame)));
		Hud();
		Pause();
		Trophies();
		Success();
		Wake(Screen("Results", typeof(FEResults)));
	}

	/// <summary>
	/// A screen root, loaded and hidden, with its scripts added but not yet awake, so the caller
	/// can wire them first.
	/// </summary>
	static GameObject Screen(string name, params Type[] components)
	{
		GameObject root = GameStart.Scene(name, false);
		foreach (Type type in components)
			root.AddComponent(type);
		return root;
	}

	/// <summary>
	/// Fills what the caller left empty and wakes the screen's scripts, as a loaded scene's wake.
	/// </summary>
	static void Wake(GameObject root)
	{
		foreach (MonoBehaviour script in root.GetComponents<MonoBehaviour>())
			Placeholders.Fill(script);
		root.SetActive(true);
		root.SetActive(false);
	}

	static T Child<T>(Transform parent, string name) where T : Component
	{
		return GameData.Part(parent, name, typeof(RectTransform), typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// The carousel of level posters: three page objects, each with a trophy slot per level of a
	/// group (the group and its two days).
	/// </summary>
	static void LevelList(string name)
	{
		GameObject root = Screen(name, typeof(Animator), typeof(FELevels), typeof(FEBackgroundState));
		FELevels levels = Content.Fill(root.GetComponent<FELevels>(), Content.Load("Levels.json").GetProperty("levelsScreen"));
		// The list lowers the backdrop's bar as it comes to the front.
		root.GetComponent<FEBackgroundState>().barState = GameData.Part(root.transform, "Bars", typeof(EKBackgroundBarState)).GetComponent<EKBackgroundBarState>();
		root.GetComponent<FEBackgroundState>().barState.positions = new[] { new Vector2(0f, -440f) };
		levels.pages = Child<UIPages>(root.transform, "Pages");
		for (int i = 0; i < 3; i++)
		{
			FELevelPage page = Child<FELevelPage>(levels.pages.transform, "Page" + i);
			page.trophyObjects = new GameObject[3];
			page.trophies = new Image[3];
			page.trophyiesBG = new Image[1];
			// Each level's rank sits in a badge of its own, which the page hides or shows.
			page.leaderboardPos = new UIText[3];
			for (int j = 0; j < 3; j++)
				page.leaderboardPos[j] = Child<UIText>(Child<RectTransform>(page.transform, "Rank" + j), "Text");
			Title(page);
			Placeholders.Fill(page);
			// The poster, at its size in pixels, is scaled down to fit the page.
			RectTransform poster = (RectTransform)page.uiImage.transform;
			poster.sizeDelta = new Vector2(512f, 256f);
			UIRectScaleToFit fit = page.gameObject.AddComponent<UIRectScaleToFit>();
			fit.fitThis = poster;
			fit.keepAspect = true;
		}
		levels.pulseSelect = Child<UIPulsateColor>(root.transform, "Select");
		levels.pulseSelect.gameObject.AddComponent<Button>();
		GameStart.DefaultButton(root, levels.pulseSelect.gameObject);
		levels.showHidePlayButton = Child<RectTransform>(root.transform, "PlayButton").gameObject;
		levels.showBestTime = Child<RectTransform>(root.transform, "BestTime").gameObject;
		levels.trophySprites = new Sprite[3];
		Wake(root);
	}

	/// <summary>
	/// A page's level name, a title on a backing fitted to its text, and the day under it, a
	/// subtitle sized from the title, with a backing of its own, and centred on the title's backing.
	/// </summary>
	static void Title(FELevelPage page)
	{
		page.levelNameText = Text(page.transform, "Name");
		page.levelDayText = Text(page.transform, "Day");
		EKTextBackground nameBacking = TextBacking(page.transform, "NameBacking", page.levelNameText);
		EKSubTextScale subtitle = page.levelDayText.gameObject.AddComponent<EKSubTextScale>();
		subtitle.percent = 50f;
		subtitle.dependOn = page.levelNameText;
		TextBacking(page.transform, "DayBacking", page.levelDayText);
		page.levelDayText.gameObject.AddComponent<EKCenterMeOnBackground>().background = nameBacking;
	}

	static UIText Text(Transform parent, string name)
	{
		return GameData.Part(parent, name, typeof(TMPro.TextMeshPro), typeof(UIText)).GetComponent<UIText>();
	}

	/// <summary>
	/// A backing whose edges follow a text's first and last letters (the font's outline offsets
	/// are an asset with none set, so each edge is the letter's corner), shaded in two bands.
	/// </summary>
	static EKTextBackground TextBacking(Transform parent, string name, UIText text)
	{
		EKTextBackground backing = Placeholders.Fill(GameData.Part(parent, name, typeof(EKTextBackground), typeof(EKTextBackgroundLinkToText)).GetComponent<EKTextBackground>());
		backing.colors = new Color32[] { new Color32(0, 0, 0, 255), new Color32(0, 0, 0, 0) };
		backing.horizontalSections = new[] { new EKTextBackground.Section { pos = 0f, color = new Color32(0, 0, 0, 255) }, new EKTextBackground.Section { pos = 1f, color = new Color32(0, 0, 0, 128) } };
		backing.distOffset = new[] { new Vector2(0.5f, -0.5f) };
		EKTextBackgroundLinkToText link = backing.GetComponent<EKTextBackgroundLinkToText>();
		link.offsets = ScriptableObject.CreateInstance<UIFontOffsets>();
		link.textMesh = text.GetComponent<TMPro.TextMeshPro>();
		link.uiText = text;
		link.height = 100f;
		return backing;
	}

	/// <summary>
	/// The HUD: a full-screen throttle pad under the fingers (right half accelerates, left half
	/// brakes), brake and accelerate buttons in the bottom corners, and pause, restart and quit at
	/// the top left, each a box the GUI camera's rays hit. Sizes and places are in pixels from the
	/// screen's centre.
	/// </summary>
	static void Hud()
	{
		GameObject root = Screen("HUD", typeof(UIScreenTransition), typeof(FEHUD), typeof(FEEventsHUD));
		root.layer = uiLayer;
		FEHUD hud = root.GetComponent<FEHUD>();
		hud.accelerateButton = Button(root.transform, "Throttle", 0, 0, 1, UnityEngine.Screen.width, UnityEngine.Screen.height, typeof(FEAccelerate)).gameObject;
		hud.controls = new Transform[] { Child<RectTransform>(root.transform, "LeftControls"), Child<RectTransform>(root.transform, "RightControls") };
		Button(hud.controls[0], "Brake", -760, -340, 0, 300, 300, typeof(Image), typeof(UIButton), typeof(FEDecelerate));
		Transform accelerate = Button(hud.controls[1], "Accelerate", 760, -340, 0, 300, 300, typeof(Image), typeof(UIButton), typeof(FEHUDSendMessageOnPress), typeof(FEHUDSendMessageOnRelease), typeof(FEHUDSendMessageOnCancel));
		// The on-screen buttons are drawn once the player has touched the screen (not with a pad);
		// their images are switched, so the controls keep watching.
		foreach (Transform controls in hud.controls)
			controls.gameObject.AddComponent<RenrivanControllerHide>().useActiveState = false;
		FEHUDSendMessageOnPress press = accelerate.GetComponent<FEHUDSendMessageOnPress>();
		press.message = "OnAccelerateDown";
		press.receiver = root;
		FEHUDSendMessageOnRelease release = accelerate.GetComponent<FEHUDSendMessageOnRelease>();
		release.message = "OnAccelerateUp";
		release.receiver = root;
		FEHUDSendMessageOnCancel cancel = accelerate.GetComponent<FEHUDSendMessageOnCancel>();
		cancel.message = "OnAccelerateUp";
		cancel.receiver = root;
		hud.hudBar = Child<RectTransform>(root.transform, "HudBar");
		hud.pauseBtn = HudButton(root, "PauseBtn", -860, "OnPause");
		hud.restartBtn = HudButton(root, "RestartBtn", -700, "OnRestart");
		hud.quitBtn = HudButton(root, "QuitBtn", -540, "OnQuitBtn");
		hud.trophySprites = new Sprite[3];
		// The coins show their count through a UIText over a TextMeshPro, as FEHUDCoins finds it.
		hud.coins = GameData.Part(root.transform, "Coins", typeof(TMPro.TextMeshPro), typeof(UIText), typeof(FEHUDCoins)).GetComponent<FEHUDCoins>();
		hud.time = Placeholders.Fill(GameData.Part(root.transform, "Time", typeof(TMPro.TextMeshPro), typeof(FEHUDTimer)).GetComponent<FEHUDTimer>());
		hud.trophyTimer = Placeholders.Fill(GameData.Part(root.transform, "TrophyTime", typeof(TMPro.TextMeshPro), typeof(FEHUDTimer)).GetComponent<FEHUDTimer>());
		// The trophy and time are drawn over the tips' pop-ups by their sorting.
		hud.blueBarTrophyObj = GameData.Part(root.transform, "BlueBarTrophy", typeof(SpriteRenderer)).gameObject;
		hud.trophyObj = GameData.Part(root.transform, "Trophy", typeof(SpriteRenderer)).gameObject;
		hud.shadowObj = GameData.Part(root.transform, "Shadow", typeof(SpriteRenderer)).gameObject;
		hud.timeTextObj = GameData.Part(root.transform, "TimeText", typeof(SpriteRenderer)).gameObject;
		Wake(root);
	}

	internal static Transform Button(Transform parent, string name, float x, float y, float z, float width, float height, params Type[] components)
	{
		Transform button = GameData.Part(parent, name, components);
		button.gameObject.layer = uiLayer;
		BoxCollider box = button.gameObject.AddComponent<BoxCollider>();
		box.center = new Vector3(x, y, z);
		box.size = new Vector3(width, height, 1f);
		return button;
	}

	/// <summary>
	/// A top-left HUD button that tells the HUD's events what was pressed when released.
	/// </summary>
	internal static Transform HudButton(GameObject hud, string name, float x, string message)
	{
		FEButton button = Button(hud.transform, name, x, 440, 0, 140, 140, typeof(UIButton), typeof(FEButton)).GetComponent<FEButton>();
		button.message = message;
		button.receiver = hud;
		return Placeholders.Fill(button).transform;
	}

	/// <summary>
	/// A panel of the three trophies, each with its time, its coins and a sprite per trophy.
	/// </summary>
	static FETrophy Trophy(Transform parent, string name)
	{
		FETrophy trophy = GameData.Part(parent, name, typeof(FETrophy)).GetComponent<FETrophy>();
		trophy.trophyImages = new Sprite[3];
		// The coin icon sits on the coins' blank first letter, and hides when the text has none
		// (a trophy already rewarded).
		trophy.coinText = Text(trophy.transform, "coinText");
		UIEmbedInText coin = trophy.coinText.gameObject.AddComponent<UIEmbedInText>();
		coin.replaceChar = "_";
		coin.embedThis = GameData.Part(trophy.coinText.transform, "Coin", typeof(SpriteRenderer)).gameObject;
		return Placeholders.Fill(trophy);
	}

	static FETrophy[] TrophyPanel(Transform parent)
	{
		return new[] { Trophy(parent, "Bronze"), Trophy(parent, "Silver"), Trophy(parent, "Gold") };
	}

	static void Pause()
	{
		GameObject root = Screen("Pause", typeof(Animator), typeof(FEPause));
		FEPause pause = root.GetComponent<FEPause>();
		pause.trophyPanels = TrophyPanel(root.transform);
		pause.activeChallenges = ProgressScreens.GoalEntries(root.transform);
		Wake(root);
	}

	/// <summary>
	/// "Success": its animation's curves write one alpha, which fades the texts and the
	/// "completed in" panel together as the animation applies it.
	/// </summary>
	static void Success()
	{
		GameObject root = Screen("Success", typeof(UIScreenTransition), typeof(FESuccess));
		Wake(root);
		FESuccess success = root.GetComponent<FESuccess>();
		success.animator.gameObject.AddComponent<FEAnimImageAlpha>().texts = new[] { success.successText, success.timeText, success.completedInText };
		success.animator.gameObject.AddComponent<FEAnimCanvasAlphas>().groups = new[] { success.completedInVisible.AddComponent<CanvasGroup>() };
	}

	static void Trophies()
	{
		GameObject root = Screen("Trophies", typeof(Animator), typeof(UIScreenTransition), typeof(FETrophies));
		FETrophies trophies = root.GetComponent<FETrophies>();
		trophies.trophies = TrophyPanel(root.transform);
		trophies.panels = new Transform[3];
		for (int i = 0; i < 3; i++)
			trophies.panels[i] = trophies.trophies[i].transform;
		trophies.wonFETrophy = Trophy(root.transform, "Won");
		// The won trophy's time flashes before the coins are counted, and the leaving screen slides
		// the HUD and the level camera away; it finds the screen above it.
		trophies.trophiesUpdate = GameData.Part(root.transform, "Flash", typeof(FETrophiesUpdate)).GetComponent<FETrophiesUpdate>();
		Wake(root);
	}
}
