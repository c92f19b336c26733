using System.Text.Json;
using UnityEngine;

/// <summary>
/// The level and background prefabs that LevelMgr loads as "Levels/" + fileName and
/// "Backgrounds/" + backgroundFileName, built from the layout in Levels.json: the start point, the
/// ground, the JumpStart, JumpEnd, Checkpoint and LevelEnd markers, coins, and the level objects
/// (LevelObjects). Every level shares the layout; every background is a LevelBackground holding
/// the same scenery (Scenery).
/// </summary>
public static class LevelContent
{
	public static void Register(LevelDef level, JsonElement levels)
	{
		if (Resources.Load("Levels/" + level.fileName) == null)
			Level(level.fileName, levels);
		if (!string.IsNullOrEmpty(level.backgroundFileName) && Resources.Load("Backgrounds/" + level.backgroundFileName) == null)
		{
			GameObject background = GameData.Prefab("Backgrounds/" + level.backgroundFileName);
			background.AddComponent<LevelBackground>().levelName = level.backgroundFileName;
			Scenery.Build(background.transform, levels.GetProperty("background"));
		}
	}

	static void Level(string fileName, JsonElement levels)
	{
		GameObject root = GameData.Prefab("Levels/" + fileName);
		LevelSetup setup = root.AddComponent<LevelSetup>();
		// The level's animations are kept at a checkpoint and played on from there on a rewind.
		root.AddComponent<AnimationStoreAndRestore>();
		setup.levelName = fileName;
		// The camera's fly-in over the level before the run starts; a touch hurries it.
		setup.levelStartAnim = new AnimationClip();
		setup.levelStartAnim.name = "LevelStart";
		setup.levelStartAnim.length = levels.GetProperty("levelStartAnim").GetSingle();
		LevelMarker jumpStart = null, jumpEnd = null;
		foreach (JsonElement data in levels.GetProperty("layout").EnumerateArray())
		{
			string kind = data.GetProperty("kind").GetString();
			Transform part = GameData.Part(root.transform, data.GetProperty("name").GetString());
			part.localPosition = new Vector3(data.GetProperty("x").GetSingle(), data.GetProperty("y").GetSingle(), 0f);
			JsonElement width;
			if (data.TryGetProperty("width", out width))
			{
				BoxCollider2D box = part.gameObject.AddComponent<BoxCollider2D>();
				box.size = new Vector2(width.GetSingle(), data.GetProperty("height").GetSingle());
			}
			switch (kind)
			{
				case "start":
					part.gameObject.AddComponent<LevelStart>();
					break;
				case "ground":
					part.gameObject.layer = LayerMask.NameToLayer("Ground");
					part.GetComponent<BoxCollider2D>().sharedMaterial = GameData.groundMaterial;
					break;
				case "marker":
					LevelMarker marker = Content.Fill(part.gameObject.AddComponent<LevelMarker>(), data);
					if (marker.markerType == LevelMarker.MarkerType.JumpStart)
						jumpStart = marker;
					else if (marker.markerType == LevelMarker.MarkerType.JumpEnd)
						jumpEnd = marker;
					break;
				case "coin":
					Content.Fill(part.gameObject.AddComponent<LevelPickup>(), data);
					break;
				default:
					LevelObjects.Build(kind, part, data);
					break;
			}
		}
		// The jump start frames the camera on its landing.
		jumpStart.endMarker = jumpEnd;
	}
}
