using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scenes hold for the services, settings and developer tools: the level
/// posters as Resources textures (Posters.json), the "Credits" screen with the settings beside the
/// credits, and the "Debug" overlay with the tuning tree and the tester buttons.
/// </summary>
public static class ServiceScreens
{
	public static void Build()
	{
		foreach (JsonProperty poster in Content.Load("Posters.json").EnumerateObject())
		{
			Texture2D texture = new Texture2D(poster.Value[0].GetInt32(), poster.Value[1].GetInt32());
			texture.name = poster.Name;
			Resources.Register(poster.Name, texture);
		}
		Credits();
		DebugTools();
	}

	/// <summary>
	/// The credits scroll with the settings beside it: no other screen holds the volume rows and
	/// toggles, and FECredits.OnHelp is the feedback button's handler. The parts wake when the
	/// screen is first shown.
	/// </summary>
	static void Credits()
	{
		GameObject credits = GameStart.Scene("Credits", false, typeof(FECredits), typeof(EKHelpShift));
		FECredits scroll = credits.GetComponent<FECredits>();
		scroll.wait = 2f;
		scroll.scrollDuration = 20f;
		scroll.scrollEase = GoEaseType.Linear;
		foreach (EKVolumes.Categories category in new[] { EKVolumes.Categories.Music, EKVolumes.Categories.SFX })
			GameStart.Child<EKVolumeRow>(credits.transform, category.ToString()).category = category;
		GameStart.Child<FERecordVideo>(credits.transform, "RecordVideo");
		GameStart.Child<FEFireToggle>(credits.transform, "Fire");
		GameStart.Child<FEShareVideoButton>(credits.transform, "Share");
		GameStart.Child<FEBtnSound>(credits.transform, "Back")._buttonSound = FEBtnSound.ButtonSound.Back;
	}

	/// <summary>
	/// The developer overlay over every screen. FEDebugGUI shows and hides its panel, which holds
	/// the tuning tree's list (a scroll view with the template row) and the input, frame-rate,
	/// bound-value, speed and touch readouts; the tester buttons are on the root, and the game
	/// settings, whose rows come first in the tree, beneath it.
	/// </summary>
	static void DebugTools()
	{
		GameObject root = GameStart.Scene("Debug", true, typeof(FEEventsDebugGUI), typeof(FEEvenetDebugMenu), typeof(FEUnlockAll), typeof(BindRoot));
		GameObject panel = new GameObject("Panel");
		panel.SetActive(false);
		panel.transform.SetParent(root.transform, false);
		BindUGUIList list = panel.AddComponent<BindUGUIList>();
		GameStart.Child<BindUGUIRow>(GameStart.Child<ScrollRect>(panel.transform, "Scroll").content, "Row");
		GameStart.Child<DebugInput>(panel.transform, "Input");
		// The frame rate sits in the screen's top right corner, placed by the GUI camera.
		GameObject fps = GameStart.Child<Text>(panel.transform, "FPS").gameObject;
		fps.AddComponent<UtilsFPS>();
		fps.AddComponent<UIAnchor>().anchorViewPortPos = new Vector2(1f, 1f);

		root.GetComponent<BindRoot>().bindableObjects.Add(new BindRoot.Bindable { gameObject = GameObject.Find("SoundManager"), type = "SoundMgr" });
		BindTextMesh readout = GameStart.Child<Text>(panel.transform, "EngineAudio").gameObject.AddComponent<BindTextMesh>();
		readout.path = "SoundManager.accelerateAudio";
		readout.format = "Engine audio {0}";

		// The bike's speed, coloured while EKBike holds it at its top speed.
		UIText speed = GameStart.Child<Text>(panel.transform, "Speed").gameObject.AddComponent<UIText>();
		FEHUDDebugVisuals visuals = speed.gameObject.AddComponent<FEHUDDebugVisuals>();
		visuals.speed = speed;
		visuals.normalSpeedCol = Color.white;
		visuals.limitSpeedCol = Color.red;

		// The touch recorder draws its markers with the camera on its own object.
		Renrivan.TouchTest touches = GameStart.Child<Camera>(panel.transform, "Touches").gameObject.AddComponent<Renrivan.TouchTest>();
		touches.visualCamera = touches.GetComponent<Camera>();
		Placeholders.Fill(touches);

		FEDebugGUI gui = root.AddComponent<FEDebugGUI>();
		gui.visiblilityObject = panel;
		gui.list = list;

		// The game's physics and time settings add their rows to the tree as they wake; the bounce
		// and friction rows change the materials that the levels' ground and the wheels share.
		GameObject settings = new GameObject("GameSettings");
		settings.SetActive(false);
		settings.transform.SetParent(root.transform, false);
		EKGameSettings gameSettings = settings.AddComponent<EKGameSettings>();
		gameSettings.groundMaterials = new[] { GameData.groundMaterial };
		gameSettings.wheelMaterials = new[] { GameData.wheelMaterial };
		settings.SetActive(true);
	}
}
