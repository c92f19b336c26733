using System.Text.Json;
using UnityEngine;

/// <summary>
/// Builds the "GameData" scene: the managers that hold the content, filled from the data files
/// Items.json (bikes and their upgrades, outfits, helmets, in-app products) and Levels.json, the
/// bike and rider prefabs that EKIxroTro makes its copies of, and EKGame, which makes the player's
/// bike and rider once everything reports loaded.
/// </summary>
public static class GameData
{
	public static void Build()
	{
		JsonElement items = Content.Load("Items.json");
		JsonElement levelData = Content.Load("Levels.json");
		Content.Fill(UtilsMonoSceneSingleton<IAPManager>.Instance, items);

		GameObject root = new GameObject("GameData");
		root.SetActive(false);
		root.AddComponent<UtilsScene>();

		EKBike bikePrefab = BikePrefab(levelData);
		EKBikeMgr bikeMgr = Part(root.transform, "BikeMgr", typeof(EKBikeMgr)).GetComponent<EKBikeMgr>();
		foreach (JsonElement data in items.GetProperty("bikes").EnumerateArray())
		{
			EKBikeDef bike = Content.Add<EKBikeDef>(bikeMgr.transform, data);
			foreach (JsonElement upgrade in data.GetProperty("upgrades").EnumerateArray())
				Content.Fill(bike.gameObject.AddComponent<EKBikeUpgrade>(), upgrade);
			bike.prefab = bikePrefab;
			bikeMgr.bikes.Add(bike);
			// The engine's sounds are art the start lacks: a blank prefab, which choosing a level
			// copies and the run's end destroys.
			Prefab(bike.engineAudio);
		}

		EKMan riderPrefab = RiderPrefab(levelData);
		EKCape capePrefab = LevelObjects.Cape();
		EKOutfitMgr outfitMgr = Part(root.transform, "OutfitMgr", typeof(EKOutfitMgr)).GetComponent<EKOutfitMgr>();
		foreach (JsonElement data in items.GetProperty("outfits").EnumerateArray())
		{
			EKOutfitDef outfit = Content.Add<EKOutfitDef>(outfitMgr.transform, data);
			outfit.manPrefabs = new EKMan[] { riderPrefab };
			outfit.capePrefab = capePrefab;
			outfitMgr.outfits.Add(outfit);
		}

		// The helmet and level managers find their content among their children as they wake.
		Transform helmets = new GameObject("HelmetMgr").transform;
		helmets.SetParent(root.transform, false);
		foreach (JsonElement data in items.GetProperty("helmets").EnumerateArray())
			Content.Add<EKHelmetDef>(helmets, data);
		helmets.gameObject.AddComponent<EKHelmetMgr>();

		Transform levels = new GameObject("LevelMgr").transform;
		levels.SetParent(root.transform, false);
		foreach (JsonElement group in levelData.GetProperty("groups").EnumerateArray())
		{
			LevelDef first = Content.Add<LevelDef>(levels, group);
			JsonElement days;
			if (!group.TryGetProperty("levels", out days))
				continue;
			// A later day of a group takes its date and location from the group's first day.
			foreach (JsonElement data in days.EnumerateArray())
				Content.Add<LevelDef>(first.transform, data).relativeTo = first;
		}
		levels.gameObject.AddComponent<LevelMgr>();
		foreach (LevelDef level in levels.GetComponentsInChildren<LevelDef>(true))
			LevelContent.Register(level, levelData);

		// The run: its state and the controls.
		root.AddComponent<EKGame>().gameDataGameCanmera = EKGame.LevelCamera;
		Part(root.transform, "GameState", typeof(EKGameState), typeof(EKGameController), typeof(EKControl), typeof(EKTouch));
		root.SetActive(true);
	}

	/// <summary>
	/// A prefab: an object registered as an asset, so it stays out of the scene and only its
	/// copies wake.
	/// </summary>
	internal static GameObject Prefab(string path)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Resources.Register(path, go);
		return go;
	}

	/// <summary>
	/// The physics material assets that the levels' ground and the bike's wheels share; the game
	/// settings' bounce and friction rows change them.
	/// </summary>
	internal static readonly PhysicsMaterial2D groundMaterial = new PhysicsMaterial2D("Ground");
	internal static readonly PhysicsMaterial2D wheelMaterial = new PhysicsMaterial2D("Wheel");

	/// <summary>
	/// A material asset by name; nothing is drawn, so it has no shader.
	/// </summary>
	internal static Material Material(string name)
	{
		Material material = new Material((Shader)null);
		material.name = name;
		return material;
	}

	/// <summary>
	/// A child object whose components wake with its parent, not before they are wired.
	/// </summary>
	internal static Transform Part(Transform parent, string name, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.SetParent(parent, false);
		foreach (System.Type type in components)
			go.AddComponent(type);
		go.SetActive(true);
		return go.transform;
	}

	/// <summary>
	/// The bike: a body held on two wheels by wheel joints, as EKBike finds its wheels; the body
	/// keeps its own ground contacts and engine sound and has its centre of mass low, the suspension
	/// graphics follow the wheels, and each wheel has the developer's grounded marker and a brake
	/// drawn on it that does not turn. The bike casts the shadow that EKBike switches.
	/// </summary>
	static EKBike BikePrefab(JsonElement levelData)
	{
		GameObject go = Prefab("Prefabs/Bike");
		EKBike bike = go.AddComponent<EKBike>();
		Rigidbody2D body = Part(go.transform, "Body", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(EKBikeCollider)).GetComponent<Rigidbody2D>();
		Shadow(go.transform);
		// The body's centre of mass is moved down to a marker low in the body, which steadies it.
		EKSetCenterOfMass centre = body.gameObject.AddComponent<EKSetCenterOfMass>();
		centre.position = Part(body.transform, "CentreOfMass");
		centre.position.localPosition = new Vector3(0f, -0.2f, 0f);
		foreach (WheelPos position in new[] { WheelPos.Rear, WheelPos.Fore })
		{
			Transform wheel = Part(go.transform, position + "Wheel", typeof(Rigidbody2D), typeof(CircleCollider2D));
			wheel.localPosition = new Vector3(position == WheelPos.Rear ? -0.7f : 0.7f, -0.4f, 0f);
			wheel.GetComponent<CircleCollider2D>().radius = 0.3f;
			wheel.GetComponent<CircleCollider2D>().sharedMaterial = wheelMaterial;
			EKBikeWheel bikeWheel = wheel.gameObject.AddComponent<EKBikeWheel>();
			bikeWheel.position = position;
			bikeWheel.breakVisual = Part(wheel, "BreakVisual", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			// The brake is drawn at the wheel but does not turn with it.
			bikeWheel.breakVisual.gameObject.AddComponent<EKDontRoll>();
			bikeWheel.wheelJoint = body.gameObject.AddComponent<WheelJoint2D>();
			bikeWheel.wheelJoint.connectedBody = wheel.GetComponent<Rigidbody2D>();
			bike.wheelEKBikeWheels[(int)position] = Placeholders.Fill(bikeWheel);
			// The developer's marker on the wheel, a sprite drawn while the wheel is on the ground.
			EKWheelGroundedDebug grounded = wheel.gameObject.AddComponent<EKWheelGroundedDebug>();
			grounded.wheel = bikeWheel;
			grounded.spriteRenderer = Part(wheel, "Grounded", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		}
		Placeholders.Fill(Content.Fill(body.gameObject.AddComponent<EKBikeSoundsAndCollisions>(), levelData.GetProperty("bikeSounds")));
		EKSlideSuspension fore = Part(go.transform, "ForeSuspension").gameObject.AddComponent<EKSlideSuspension>();
		fore.follow = bike.wheelEKBikeWheels[(int)WheelPos.Fore].transform;
		fore.position = Part(fore.transform, "Fork");
		EKSquashSuspension rear = Part(go.transform, "RearSuspension").gameObject.AddComponent<EKSquashSuspension>();
		rear.transform.localPosition = bike.wheelEKBikeWheels[(int)WheelPos.Rear].transform.localPosition;
		rear.follow = bike.wheelEKBikeWheels[(int)WheelPos.Rear].transform;
		rear.lookAt = body.transform;
		bike.bikeBody = body;
		bike.coinCollider = Part(go.transform, "CoinCollider", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
		LevelObjects.Bike(bike);
		return bike;
	}

	/// <summary>
	/// The rider: a body and torso held on the bike by a seat joint, with ragdoll bones that lean
	/// with the tilt, sound on contact and count their ground contacts, the run's scoring, which
	/// also starts the clock, and a head that ejects the rider on hitting the ground. The torso is
	/// drawn as a mesh; the helmet's and the cape's sprites are the outfit's parts to swap. The
	/// torso and each bone cast the shadows that EKMan switches.
	/// </summary>
	static EKMan RiderPrefab(JsonElement levelData)
	{
		GameObject go = Prefab("Prefabs/Man");
		EKMan man = go.AddComponent<EKMan>();
		go.AddComponent<EKPridevelStateAndScoring>();
		man.body = Part(go.transform, "Body", typeof(Rigidbody2D), typeof(HingeJoint2D)).GetComponent<Rigidbody2D>();
		man.torsoRigidBody = Part(man.body.transform, "Torso", typeof(Rigidbody2D)).GetComponent<Rigidbody2D>();
		man.helmetRenderer = Part(man.torsoRigidBody.transform, "Helmet", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(EKEjectPridevelIfHitsGround)).GetComponent<SpriteRenderer>();
		man.bikeJoints = new Joint2D[] { man.body.GetComponent<HingeJoint2D>() };
		foreach (JsonElement data in levelData.GetProperty("riderBones").EnumerateArray())
		{
			EKLeanValues bone = Content.Add<EKLeanValues>(man.torsoRigidBody.transform, data);
			bone.gameObject.AddComponent<Rigidbody2D>();
			bone.hJoint = bone.gameObject.AddComponent<HingeJoint2D>();
			bone.hJoint.connectedBody = man.torsoRigidBody;
			// A bone's contact plays the ragdoll sound, as loud as the impact is fast; the bone
			// counts its ground contacts, and a bone that stays on the ground throws off even an
			// invincible rider.
			bone.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.6f);
			bone.gameObject.AddComponent<EKRagdollSound>();
			bone.gameObject.AddComponent<EKRagdollBone>();
			Shadow(bone.transform);
		}
		Shadow(man.torsoRigidBody.transform);
		LevelObjects.Rider(man);

		// The torso's sprite, drawn as a mesh cut into a grid.
		SpriteBoned sprite = man.torsoRigidBody.gameObject.AddComponent<SpriteBoned>();
		sprite.meshMaterial = Material("Rider");
		sprite.meshWidth = 0.5f;
		sprite.meshHeight = 0.8f;
		sprite.matColour = Color.white;
		sprite.sprite = new Sprite();
		sprite.sprite.name = "Torso";
		// The outfit's parts that have a sprite of their own to swap: the helmet and the cape.
		man.helmetRenderer.gameObject.AddComponent<EKSpriteChanger>().part = EKSpriteChanger.Parts.Helmet;
		man.capeVisual.gameObject.AddComponent<EKSpriteChanger>().part = EKSpriteChanger.Parts.Cape;
		return man;
	}

	/// <summary>
	/// A part's shadow: a sprite under it, off until the part's EKShadow is switched on.
	/// </summary>
	static void Shadow(Transform part)
	{
		SpriteRenderer shadow = Part(part, "Shadow", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		shadow.enabled = false;
		part.gameObject.AddComponent<EKShadow>().shadows = new Renderer[] { shadow };
	}
}
