using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the game's scenes hold for the run's events: the "Crashed" pop-up, the HUD's tap-to-go-on
/// after a crash and its power-up button, the coins' managers in "GameData" (the shared coin
/// animation and a pool of grab effects, each put away by its animation's end event), and the
/// bike's riding pose, which a restart puts the bike and rider back in.
/// </summary>
public static class RunScreens
{
	const int grabEffects = 4;

	public static void Build()
	{
		GameStart.Scene("Crashed", false, typeof(FECrashed), typeof(UIUpdate));

		// After a crash a tap anywhere (behind the HUD's restart and quit buttons) goes on to
		// "Crashed"; the power-up sits beside the quit button and hides with the controls.
		GameObject hudRoot = Commands.Find("HUD");
		FEHUD hud = hudRoot.GetComponent<FEHUD>();
		FEButton crashed = LevelScreens.Button(hudRoot.transform, "CrashedRestart", 0, 0, 0.5f, UnityEngine.Screen.width, UnityEngine.Screen.height, typeof(UIButton), typeof(FEButton)).GetComponent<FEButton>();
		crashed.message = "CrashedBtnRelease";
		crashed.receiver = hudRoot;
		hud.crashedRestartButton = Placeholders.Fill(crashed).gameObject;
		hud.powerUpBtn = LevelScreens.HudButton(hudRoot, "PowerUpBtn", -380, "OnUsePowerUp");

		Transform gameData = Commands.Find("GameData").transform;
		LevelPickupMgr coins = GameData.Part(gameData, "PickupMgr", typeof(LevelPickupMgr)).GetComponent<LevelPickupMgr>();
		coins.frameTimes = new[] { 0.1f, 0.1f, 0.1f, 0.1f };
		coins.sourceTextureSize = new Vector2(256f, 256f);
		coins.sourceSpriteSize = new Vector2(64f, 64f);
		coins.mat = new Material((Shader)null);
		LevelPickupEffectMgr effects = GameData.Part(gameData, "PickupEffects", typeof(LevelPickupEffectMgr)).GetComponent<LevelPickupEffectMgr>();
		effects.effects = new Animator[grabEffects];
		for (int i = 0; i < grabEffects; i++)
			effects.effects[i] = GameData.Part(effects.transform, "Effect" + i, typeof(Animator), typeof(CoinGrabEffect)).GetComponent<Animator>();

		EKBike bike = ((GameObject)Resources.Load("Prefabs/Bike")).GetComponent<EKBike>();
		bike.bonePositions = ScriptableObject.CreateInstance<EKBonePositions>();
		Pose(bike.transform, bike.bonePositions.bikePartPositions);
		// The goal effect rides along with the rider but keeps its own copies out of the pose.
		Transform rider = ((GameObject)Resources.Load("Prefabs/Man")).transform;
		rider.Find("GoalEffect").gameObject.AddComponent<EKIgnoreBoneTransform>();
		Pose(rider, bike.bonePositions.pridevelPartPositions);
		Pose(((GameObject)Resources.Load("Prefabs/Cape")).transform, bike.bonePositions.capePartPositions);
	}

	/// <summary>
	/// The prefab's local poses, depth first, as EKBonePositions walks them.
	/// </summary>
	static void Pose(Transform bone, List<EKBonePositions.BoneData> poses)
	{
		if (bone.GetComponent<EKIgnoreBoneTransform>() != null)
			return;
		poses.Add(new EKBonePositions.BoneData { bonePosition = bone.localPosition, boneRotation = bone.localRotation, boneName = bone.name });
		for (int i = 0; i < bone.childCount; i++)
			Pose(bone.GetChild(i), poses);
	}
}
