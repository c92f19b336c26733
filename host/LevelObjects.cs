using System.Text.Json;
using UnityEngine;

/// <summary>
/// The level objects as the levels' prefabs hold them, each built with its child parts from its
/// entry in the layout of Levels.json (LevelContent hands over every kind it does not build
/// itself): the tutorials, the camera's flash, rings of fire, loop-the-loops, cardboard boxes, a
/// breakable fence, a cannon, a trampoline, hydraulic and landing ramps, kill triggers, a
/// collapsing platform, a gate, a support pole, the sound triggers, a snake box, a football, a
/// booster, switches that turn objects or the bike's own throttle off, a camera target, scenery that
/// LevelObjectManager hides, a looping strip of clouds, a car that a hard hit dents, a train and
/// sharks under the jump and a rolling tumbleweed. The stand-in solves no
/// contacts or joints, so what rests on the ground, a stand or a joint takes no gravity
/// (gravityScale 0), and a platform that the game lets fall is kinematic until then; the player
/// moves things with "place".
/// Also the parts of the bike, the rider (and the cape an outfit puts on it) and the screens that
/// these objects act on.
/// </summary>
public static class LevelObjects
{
	public static void Build(string kind, Transform part, JsonElement data)
	{
		GameObject go = part.gameObject;
		Vector2 size = go.GetComponent<BoxCollider2D>() != null ? go.GetComponent<BoxCollider2D>().size : Vector2.one;
		switch (kind)
		{
			case "tutorial":
				// LevelSetup finds the tutorials on the level's root; this part ends a speed
				// tutorial that goes on too long.
				GameObject root = part.parent.gameObject;
				Content.Fill(root.AddComponent<EKTutorial>(), data).endTutorialPoint = part;
				Content.Fill(root.AddComponent<EKTutorialFade>(), data);
				break;
			case "flashTrigger":
				Trigger(go).AddComponent<LevelCameraFlashTrigger>();
				break;
			case "ringOfFire":
				// A hoop on its stand: the rider's torso counts a pass through its middle or over
				// its top, and its burning rim sets alight what it touches.
				Body(go, 0f);
				go.AddComponent<LevelRingOfFire>();
				go.AddComponent<LevelObjectStoreAndRestore>();
				Child(part, "Middle", 0f, 0f, 0.5f, 1.5f, true).AddComponent<LevelRingOfFireTrigger>().triggerType = LevelRingOfFireTrigger.HoopTriggerType.middle;
				Child(part, "Top", 0f, 1.6f, 0.5f, 1f, true).AddComponent<LevelRingOfFireTrigger>().triggerType = LevelRingOfFireTrigger.HoopTriggerType.top;
				GameObject rim = Child(part, "Flames", 0f, 0f, 0.3f, 2.2f, false);
				rim.AddComponent<LevelRingOfFireFlamable>();
				Placeholders.Fill(Content.Fill(rim.AddComponent<EKFlame>(), data));
				SpriteFlames(rim.transform, data.GetProperty("spriteFlames"));
				break;
			case "loop":
				Trigger(go).AddComponent<LevelLoopTheLoopTrigger>();
				break;
			case "box":
				// A cardboard box on the ground that the bike knocks aside; a restart or a rewind
				// puts it back.
				go.AddComponent<LevelObjectBox>().localBounds = new Bounds(Vector3.zero, size);
				Obstacle(go, 0f, data);
				go.AddComponent<LevelObjectStoreAndRestore>();
				break;
			case "breakable":
				// A fence that the bike breaks through when fast enough: its panel stops a slower
				// bike, and a joint holds the panel up.
				LevelBreakable breakable = Content.Fill(Trigger(go).AddComponent<LevelBreakable>(), data);
				GameObject panel = Child(part, "Panel", 0f, 0f, 0.2f, size.y, false);
				Body(panel, 0f);
				breakable.collideWithMe = panel.GetComponent<Collider2D>();
				breakable.toggleJoints = new Joint2D[] { panel.AddComponent<HingeJoint2D>() };
				break;
			case "cannon":
				// Its balls that fly back into its mouth go back into the cannon.
				Content.Fill(Trigger(go).AddComponent<LevelObjectCannon>(), data).objectPrefab = CannonBall(data.GetProperty("ball"));
				break;
			case "trampoline":
				// A frame holding a bed on a spring along its up axis; the bike lands on the bed. The
				// spring is drawn from the bed to the frame, stretched and squashed as the bed moves.
				GameObject bed = Child(part, "Bed", 0f, 0.5f, size.x, 0.2f, false);
				Body(bed, 0f);
				WheelJoint2D spring = go.AddComponent<WheelJoint2D>();
				spring.connectedBody = bed.GetComponent<Rigidbody2D>();
				Content.Fill(bed.AddComponent<Trampoline>(), data).joints = new[] { spring };
				GameData.Part(bed.transform, "Spring", typeof(SpriteRenderer)).gameObject.AddComponent<EKSquashSprings>().anchor = part;
				break;
			case "hydraulicRamp":
				Content.Fill(go.AddComponent<LevelHydraulicRamp>(), data).ramp = Child(part, "Ramp", 0f, 0f, 4f, 0.3f, false);
				break;
			case "landingRamp":
				Content.Fill(go.AddComponent<PolygonCollider2D>(), data);
				go.AddComponent<LevelLandingRamp>();
				break;
			case "killTrigger":
				Content.Fill(go.AddComponent<LevelKillTrigger>(), data);
				break;
			case "obstacleKill":
				Content.Fill(Trigger(go).AddComponent<LevelHarmlessObstacleKillTrigger>(), data);
				break;
			case "platform":
				Platform(go, data);
				break;
			case "colliderSwitch":
				// A gate: the bike going through swaps the closed gate and its collider for the
				// open one until a restart.
				LevelColliderSwitch gate = Trigger(go).AddComponent<LevelColliderSwitch>();
				GameObject closed = Child(part, "Closed", 0f, 0f, 0.2f, size.y, false);
				gate.startVisible = new[] { closed };
				gate.endVisible = new[] { GameData.Part(part, "Open").gameObject };
				gate.startEnabled = new Behaviour[] { closed.GetComponent<Collider2D>() };
				gate.endEnabled = new Behaviour[0];
				break;
			case "supportPole":
				Placeholders.Fill(Content.Fill(go.AddComponent<SupportPole>(), data));
				break;
			case "audioTrigger":
				Content.Fill(Trigger(go).AddComponent<AudioBoxTrigger>(), data);
				break;
			case "audioKill":
				Content.Fill(Trigger(go).AddComponent<AudioBoxTriggerKill>(), data);
				break;
			case "propSound":
				Content.Fill(Trigger(go).AddComponent<AudioPlayPropSound>(), data);
				break;
			case "snakeBox":
				// A box of snakes that springs open when the rider or the bike hits it; a cape that
				// touches it is hidden. The box counts as a snake box by its lower-case name.
				go.AddComponent<Animator>();
				Content.Fill(Child(part, "Trigger", 0f, 0f, size.x, size.y, true).AddComponent<LevelBoxTrigger>(), data);
				break;
			case "football":
				// A ball resting in the air over the jump, for the rider to head.
				Body(go, 0f);
				go.AddComponent<CircleCollider2D>().radius = 0.4f;
				go.AddComponent<LevelFootball>();
				break;
			case "loopLayer":
				// A strip of the backdrop, copied along the run as the camera passes it.
				Content.Fill(Trigger(go).AddComponent<LevelLoopLayer>(), data);
				GameData.Part(part, "Cloud", typeof(SpriteRenderer));
				break;
			case "forceTrigger":
				// A boost that throws what passes it forward once, then is switched off until a
				// restart.
				Content.Fill(Trigger(go).AddComponent<EKForceTrigger>(), data).disableCollider = go.GetComponent<Collider2D>();
				break;
			case "disableObjects":
				// Past the stands, the crowd and the cannon are switched off for the rest of the
				// level.
				LevelDisableObjects disable = Trigger(go).AddComponent<LevelDisableObjects>();
				disable.dissableGO = new[] { part.parent.Find(data.GetProperty("object").GetString()).gameObject };
				disable.components = new[] { part.parent.Find(data.GetProperty("script").GetString()).GetComponent<LevelObjectCannon>() };
				break;
			case "disableBikeInput":
				Content.Fill(Trigger(go).AddComponent<LevelDisableBikeInput>(), data);
				break;
			case "cameraTarget":
				go.AddComponent<LevelCameraTarget>();
				break;
			case "scenery":
				Scenery(part, data);
				break;
			case "damage":
				Damage(part, data);
				break;
			case "train":
				// A train running to and fro along the canyon's floor under the jump, back at its
				// start on a restart. Its carriage is a body on the ground's layer that rides with it
				// and is given the train's speed, so what lands on it is carried along.
				Content.Fill(go.AddComponent<EKTrain>(), data);
				Rigidbody2D carriage = Body(Child(part, "Carriage", 0f, 0f, 4f, 1f, false), 0f);
				carriage.isKinematic = true;
				carriage.gameObject.layer = LayerMask.NameToLayer("Ground");
				go.AddComponent<EKUpdateRBVelocity>().body = carriage;
				break;
			case "sharks":
				Sharks(part, data);
				break;
			case "tumbleWeed":
				TumbleWeed(part, data);
				break;
		}
	}

	/// <summary>
	/// A car parked in the jump that a hard enough hit dents: its intact look is swapped for the
	/// damaged one until a restart.
	/// </summary>
	static void Damage(Transform part, JsonElement data)
	{
		EKDamage damage = Content.Fill(part.gameObject.AddComponent<EKDamage>(), data);
		damage.notDamaged = new[] { GameData.Part(part, "Intact", typeof(SpriteRenderer)).gameObject };
		damage.damaged = new[] { GameData.Part(part, "Damaged", typeof(SpriteRenderer)).gameObject };
		damage.damaged[0].SetActive(false);
	}

	/// <summary>
	/// Sharks swimming to and fro in the water under the jump, each a sprite that turns to face
	/// its way, between the pool's start and its end marker.
	/// </summary>
	static void Sharks(Transform part, JsonElement data)
	{
		EKSharks sharks = Content.Fill(part.gameObject.AddComponent<EKSharks>(), data);
		sharks.end = GameData.Part(part, "End");
		sharks.end.localPosition = new Vector3(data.GetProperty("end").GetSingle(), 0f, 0f);
		sharks.sharks = new Transform[data.GetProperty("sharks").GetArrayLength()];
		for (int i = 0; i < sharks.sharks.Length; i++)
		{
			sharks.sharks[i] = GameData.Part(part, "Shark" + i, typeof(TDQSprite9));
			sharks.sharks[i].localPosition = new Vector3(data.GetProperty("sharks")[i].GetSingle(), 0f, 0f);
		}
	}

	/// <summary>
	/// A tumbleweed rolling along the ground from here to its wrap point, then back to the start.
	/// </summary>
	static void TumbleWeed(Transform part, JsonElement data)
	{
		EKTumbleWeed weed = GameData.Part(part, "TumbleWeed", typeof(SpriteRenderer)).gameObject.AddComponent<EKTumbleWeed>();
		// It rolls with its centre a radius above the ground line.
		weed.transform.localPosition = new Vector3(0f, weed.radius, 0f);
		weed.wrapPos = GameData.Part(part, "Wrap");
		weed.wrapPos.localPosition = new Vector3(data.GetProperty("wrap").GetSingle(), 0f, 0f);
	}

	static GameObject Trigger(GameObject go)
	{
		go.GetComponent<Collider2D>().isTrigger = true;
		return go;
	}

	static Rigidbody2D Body(GameObject go, float gravityScale)
	{
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = gravityScale;
		return body;
	}

	static GameObject Child(Transform parent, string name, float x, float y, float width, float height, bool trigger)
	{
		Transform child = GameData.Part(parent, name, typeof(BoxCollider2D));
		child.localPosition = new Vector3(x, y, 0f);
		BoxCollider2D box = child.GetComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return child.gameObject;
	}

	/// <summary>
	/// A harmless obstacle: a body on the obstacles' layer with a mesh, which the bike sends off to
	/// the foreground or the background; the rider's head may touch it without being thrown off.
	/// </summary>
	static void Obstacle(GameObject go, float gravityScale, JsonElement data)
	{
		go.layer = LayerMask.NameToLayer("HarmlessObstacle");
		go.AddComponent<EKCanTouch>();
		Body(go, gravityScale);
		GameData.Part(go.transform, "Mesh", typeof(MeshFilter), typeof(MeshRenderer));
		Content.Fill(go.AddComponent<LevelCardboardBox>(), data);
	}

	/// <summary>
	/// The ball the cannons fire, a prefab of its own that each cannon makes its copies of.
	/// </summary>
	static GameObject CannonBall(JsonElement data)
	{
		GameObject ball = Resources.Load("Prefabs/CannonBall") as GameObject;
		if (ball == null)
		{
			ball = GameData.Prefab("Prefabs/CannonBall");
			ball.AddComponent<CircleCollider2D>().radius = 0.3f;
			Obstacle(ball, 1f, data);
		}
		return ball;
	}

	/// <summary>
	/// A platform held up by a hinge: the bike touching it lets it go, it falls and its dust shows;
	/// a restart puts it back up.
	/// </summary>
	static void Platform(GameObject go, JsonElement data)
	{
		Rigidbody2D body = Body(go, 1f);
		body.isKinematic = true;
		LevelEventTrigger trigger = Content.Fill(go.AddComponent<LevelEventTrigger>(), data);
		Content.Fill(go.AddComponent<LevelCollapsablePlatform>(), data).toggleJoint = go.AddComponent<HingeJoint2D>();
		LevelEventEnablePhysics fall = go.AddComponent<LevelEventEnablePhysics>();
		fall.bodies = new[] { body };
		LevelEventEnableObject dust = go.AddComponent<LevelEventEnableObject>();
		dust.objects = new[] { GameData.Part(go.transform, "Dust").gameObject };
		dust.objects[0].SetActive(false);
		trigger.events.Add(fall);
		trigger.events.Add(dust);
		go.AddComponent<LevelObjectStoreAndRestore>();
	}

	/// <summary>
	/// Flame sprites drawn over a burning rim, each a frame of the flames' cycle; the frames are
	/// blank placeholders.
	/// </summary>
	static void SpriteFlames(Transform parent, JsonElement data)
	{
		EKSpriteFlames flames = Content.Fill(GameData.Part(parent, "SpriteFlames").gameObject.AddComponent<EKSpriteFlames>(), data);
		flames.sprites = new Sprite[data.GetProperty("frames").GetInt32()];
		for (int i = 0; i < flames.sprites.Length; i++)
		{
			flames.sprites[i] = new Sprite();
			flames.sprites[i].name = "Flame" + i;
		}
		flames.images = new SpriteRenderer[flames.offsets.Length];
		for (int i = 0; i < flames.images.Length; i++)
			flames.images[i] = GameData.Part(flames.transform, "Image" + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Scenery past the finish that LevelObjectManager hides while the camera is away: crates,
	/// sparks that its emit points place, and a flag on a body that it is told to leave alone. Its
	/// groups are worked out as the level is built, as the editor does before the level is saved.
	/// </summary>
	static void Scenery(Transform part, JsonElement data)
	{
		foreach (JsonElement crate in data.GetProperty("crates").EnumerateArray())
		{
			Transform box = GameData.Part(part, crate.GetProperty("name").GetString(), typeof(SpriteRenderer));
			box.localPosition = new Vector3(crate.GetProperty("x").GetSingle(), 0f, 0f);
			box.gameObject.AddComponent<LevelObjectBox>().localBounds = new Bounds(Vector3.zero, Vector3.one);
		}
		Transform sparks = GameData.Part(part, "Sparks", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
		Content.Fill(sparks.gameObject.AddComponent<RenrivanEmitParticles>(), data);
		Transform flag = GameData.Part(part, "Flag", typeof(Rigidbody2D), typeof(SpriteRenderer));
		flag.gameObject.AddComponent<LevelObjectSettings>().ignoreThis = true;
		flag.GetComponent<Rigidbody2D>().gravityScale = 0f;
		Content.Fill(part.gameObject.AddComponent<LevelObjectManager>(), data).Setup();
	}

	/// <summary>
	/// The bike's parts on the layers that the level objects know a bike by, and the engine's
	/// sound ramp on its body.
	/// </summary>
	public static void Bike(EKBike bike)
	{
		foreach (EKBikeWheel wheel in bike.wheelEKBikeWheels)
			wheel.gameObject.layer = LayerMask.NameToLayer("BikeWheels");
		bike.bikeBody.gameObject.layer = LayerMask.NameToLayer("BikeBody");
		bike.bikeBody.gameObject.AddComponent<EngineRamp>();
	}

	/// <summary>
	/// The rider's parts on the rider's layers; the torso has the collider that the hoops and loops
	/// see pass, and the flames that catch from a burning rim. The bone mover keeps the ragdoll's
	/// pose. The cape's first point is tied to the torso's neck by a distance joint, drawn as a
	/// strap stretched along it.
	/// </summary>
	public static void Rider(EKMan man)
	{
		man.body.gameObject.layer = LayerMask.NameToLayer("Pridevel");
		foreach (EKRagdollBone bone in man.GetComponentsInChildren<EKRagdollBone>(true))
			bone.gameObject.layer = LayerMask.NameToLayer("Pridevel");
		GameObject torso = man.torsoRigidBody.gameObject;
		torso.layer = LayerMask.NameToLayer("PridevelTorso");
		torso.AddComponent<BoxCollider2D>();
		EKFlames flames = GameData.Part(torso.transform, "Flames", typeof(ParticleSystem)).gameObject.AddComponent<EKFlames>();
		flames.flameParticles = new[] { flames.GetComponent<ParticleSystem>() };
		torso.AddComponent<EKFlamable>().flames = flames;
		man.gameObject.AddComponent<RigidBodyMover>();
		// The cape is drawn as a bent sprite from the torso, shaped by the cape's points.
		man.capeVisual = GameData.Part(torso.transform, "CapeVisual", typeof(TDQBones)).gameObject.AddComponent<EKCapeVisual>();
		// EKMan ties the cape's first point to the neck with this joint when it puts the cape on;
		// the point hangs a joint's length above the neck, and the strap drawn along the joint is
		// where the cape is seen joined to the rider.
		DistanceJoint2D tie = torso.AddComponent<DistanceJoint2D>();
		tie.anchor = new Vector2(0f, 0.5f);
		tie.distance = 0.3f;
		EKCapeAttachments attachments = man.gameObject.AddComponent<EKCapeAttachments>();
		attachments.attachments = new[] { new EKCapeAttachments.Attacher { boneIndex = 0, joint = tie } };
		EKSquashJoint strap = GameData.Part(torso.transform, "CapeJoint", typeof(SpriteRenderer), typeof(EKCapeVisualJoint)).gameObject.AddComponent<EKSquashJoint>();
		strap.joint = tie;
	}

	/// <summary>
	/// The cape an outfit puts on a rider on a bike: a chain of points, each held to the one before
	/// by a distance joint, on the layer that the snake box hides a cape by; the points are kept from
	/// spinning.
	/// </summary>
	public static EKCape Cape()
	{
		EKCape cape = GameData.Prefab("Prefabs/Cape").AddComponent<EKCape>();
		cape.points = new EKCapePoint[3];
		for (int i = 0; i < cape.points.Length; i++)
		{
			Transform point = GameData.Part(cape.transform, "Point" + i, typeof(Rigidbody2D), typeof(DistanceJoint2D), typeof(CircleCollider2D));
			point.localPosition = new Vector3(-0.3f * i, 0.8f, 0f);
			point.gameObject.layer = LayerMask.NameToLayer("Cape");
			point.GetComponent<Rigidbody2D>().gravityScale = 0f;
			point.GetComponent<CircleCollider2D>().radius = 0.1f;
			DistanceJoint2D joint = point.GetComponent<DistanceJoint2D>();
			joint.distance = 0.3f;
			joint.connectedBody = i > 0 ? cape.points[i - 1].GetComponent<Rigidbody2D>() : null;
			cape.points[i] = point.gameObject.AddComponent<EKCapePoint>();
			point.gameObject.AddComponent<FreezeRigidBodyRotation>();
		}
		return cape;
	}

	/// <summary>
	/// What the level objects and tutorials show on the screens: the jump's introduction over the
	/// HUD, and the level camera's white-out flash, a plane whose colours it fades, with the
	/// camera that takes the snapshot.
	/// </summary>
	public static void Screens()
	{
		Transform intro = GameData.Part(Commands.Find("HUD").transform, "JumpIntro", typeof(Animator));
		Placeholders.Fill(intro.gameObject.AddComponent<FEJumpIntroduction>());

		Camera camera = Commands.Find("GameCamera").GetComponent<Camera>();
		EKWhiteOut whiteOut = camera.GetComponent<EKFollowMan>().whiteOut;
		whiteOut.gameObject.AddComponent<MeshFilter>();
		GameObject shot = new GameObject("ScreenShot");
		shot.SetActive(false);
		shot.transform.SetParent(camera.transform, false);
		shot.AddComponent<Camera>();
		whiteOut.screenShotCamera = shot.AddComponent<EKScreenshot>();
		whiteOut.screenShotCamera.material = new Material((Shader)null);
		whiteOut.screenShotCamera.gameCam = camera;
		whiteOut.screenShotCamera.size = new Vector2(256f, 256f);
	}
}
