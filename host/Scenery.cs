using System.Text.Json;
using UnityEngine;

/// <summary>
/// The scenery behind the run, as the background prefabs hold it, built from "background" in
/// Levels.json: the area the camera travels with a layer of mountains that slides across it, a
/// bank of clouds taking on the evening's tint, hills faded into the haze, floors running into
/// the distance, a windmill, a neon sign stepping through its colours, a waterfall and a lake.
/// Also the intro's sun, which the intro fades into the menu backdrop.
/// </summary>
public static class Scenery
{
	public static void Build(Transform root, JsonElement data)
	{
		// The world-space layer marks out the area the camera travels; the mountains slide from
		// one edge of it to the other as the camera crosses it.
		ParallaxLayer area = GameData.Part(root, "Area").gameObject.AddComponent<ParallaxLayer>();
		area.lockToWorldSpace = true;
		area.dimensions = Rect(data.GetProperty("area"));
		ParallaxLayer mountains = GameData.Part(root, "Mountains", typeof(SpriteRenderer)).gameObject.AddComponent<ParallaxLayer>();
		mountains.dimensions = Rect(data.GetProperty("mountains"));

		// The clouds' mesh and material are shared assets, which they put on their renderer; the
		// tint comes in over their first seconds, on their own copy of the material.
		JsonElement clouds = data.GetProperty("clouds");
		EKClouds bank = Part(root, "Clouds", clouds, typeof(MeshFilter), typeof(MeshRenderer)).gameObject.AddComponent<EKClouds>();
		bank.material = GameData.Material("Clouds");
		bank.mesh = new Mesh();
		bank.mesh.name = "Clouds";
		bank.mesh.vertices = new[] { new Vector3(-20f, 12f, 0f), new Vector3(20f, 12f, 0f), new Vector3(-20f, 8f, 0f), new Vector3(20f, 8f, 0f) };
		Content.Fill(bank.gameObject.AddComponent<TDColor>(), clouds);

		JsonElement hills = data.GetProperty("hills");
		Transform hillGroup = Part(root, "Hills", hills);
		GameData.Part(hillGroup, "Hill", typeof(SpriteRenderer));
		Content.Fill(hillGroup.gameObject.AddComponent<EKFadeSprites>(), hills);

		// A floor running into the distance, a band ending at each section's marker.
		JsonElement floorData = data.GetProperty("floor");
		EKFloor floor = Content.Fill(Part(root, "Floor", floorData, typeof(MeshFilter), typeof(MeshRenderer)).gameObject.AddComponent<EKFloor>(), floorData);
		for (int i = 0; i < floor.sections.Length; i++)
		{
			floor.sections[i].transform = GameData.Part(floor.transform, "Section" + i);
			floor.sections[i].transform.localPosition = new Vector3(0f, 0f, floorData.GetProperty("sections")[i].GetProperty("z").GetSingle());
		}
		JsonElement dunes = data.GetProperty("dunes");
		Content.Fill(Part(root, "Dunes", dunes, typeof(MeshFilter), typeof(MeshRenderer)).gameObject.AddComponent<EKFloor2>(), dunes);

		// A windmill: its blades turn, its vane swings round.
		JsonElement windmill = data.GetProperty("windmill");
		Transform mill = Part(root, "Windmill", windmill);
		Content.Fill(GameData.Part(mill, "Blades", typeof(SpriteRenderer)).gameObject.AddComponent<EKRotationAnim>(), windmill);
		Content.Fill(GameData.Part(mill, "Vane", typeof(SpriteRenderer)).gameObject.AddComponent<RotateMe>(), windmill);

		// A neon sign: a quad drawn with the neon material, whose colour the sign's animation steps
		// through.
		JsonElement signData = data.GetProperty("sign");
		Transform sign = Part(root, "Sign", signData);
		TDQMaterial quad = Content.Fill(sign.gameObject.AddComponent<TDQMaterial>(), signData);
		quad.Material = GameData.Material("Neon");
		Content.Fill(sign.gameObject.AddComponent<EKVegasAnims>(), signData).anims[0].material = quad.Material;

		JsonElement fall = data.GetProperty("waterfall");
		Transform waterfall = Part(root, "Waterfall", fall);
		Content.Fill(waterfall.gameObject.AddComponent<TDQSprite9>(), fall);
		Content.Fill(waterfall.gameObject.AddComponent<EKWaterfallVertical>(), fall);

		// A lake: the water's bitmap stretched over the quad and a mask laid over the whole of it
		// by a second set of UVs. Its shader has a slot for the mask; the material is the one the
		// editor left on the renderer.
		JsonElement lakeData = data.GetProperty("lake");
		Transform lake = Part(root, "Lake", lakeData, typeof(MeshFilter), typeof(MeshRenderer));
		TDQStretch2UVs water = Content.Fill(lake.gameObject.AddComponent<TDQStretch2UVs>(), lakeData);
		Vector2 texels = Content.Fill(Vector2.zero, lakeData.GetProperty("texels"));
		water.Bitmap = Bitmap("Water", texels);
		water.Bitmap2 = Bitmap("WaterMask", texels);
		Material material = GameData.Material("Water");
		material.SetTexture(water.Texture2Name, null);
		water.Material = material;
		lake.GetComponent<MeshRenderer>().sharedMaterial = material;
	}

	/// <summary>
	/// The intro's sun: rays round a disc, on the transform that the intro turns to line up with
	/// the menu backdrop's rays. The intro's animation fades it (EKFadeSunToBG, beside FEIntro)
	/// from the in-game look into the backdrop's, the intro camera's background with it; the
	/// camera keeps the sun's size as it zooms (EKConstantScale).
	/// </summary>
	public static void IntroSun(FEIntro intro)
	{
		GameObject sun = intro.sunRotation.gameObject;
		sun.AddComponent<MeshRenderer>();
		TDRotaryStripes stripes = sun.AddComponent<TDRotaryStripes>();
		TDRotaryStripes.Stripe disc = new TDRotaryStripes.Stripe();
		disc.count = 0;
		stripes.def.stripes = new[] { new TDRotaryStripes.Stripe(), disc };
		EKFadeSunToBG fade = intro.gameObject.AddComponent<EKFadeSunToBG>();
		fade.stripes = stripes;
		fade.cam = intro.cam;
		fade.sunColor = new Color32(255, 220, 90, 255);
		fade.bgStripeColor = new Color32(250, 150, 60, 255);
		fade.camInGameColor = new Color32(120, 190, 240, 255);
		fade.camBGColor = new Color32(240, 120, 50, 255);
		EKConstantScale constant = intro.cam.gameObject.AddComponent<EKConstantScale>();
		constant.constantScale = intro.sunRotation;
		constant.scale = 0.2f;
	}

	/// <summary>
	/// A part of the background with its components, at the x and y its data gives.
	/// </summary>
	static Transform Part(Transform root, string name, JsonElement data, params System.Type[] components)
	{
		Transform part = GameData.Part(root, name, components);
		JsonElement x;
		if (data.TryGetProperty("x", out x))
			part.localPosition = new Vector3(x.GetSingle(), data.GetProperty("y").GetSingle(), 0f);
		return part;
	}

	static Rect Rect(JsonElement data)
	{
		return new Rect(data[0].GetSingle(), data[1].GetSingle(), data[2].GetSingle(), data[3].GetSingle());
	}

	/// <summary>
	/// A bitmap that covers the whole texture of an atlas of its own.
	/// </summary>
	static TDBitmap Bitmap(string name, Vector2 texels)
	{
		TDAtlas atlas = ScriptableObject.CreateInstance<TDAtlas>();
		atlas.Texture = new Texture2D((int)texels.x, (int)texels.y);
		atlas.material = GameData.Material(name);
		atlas.material.mainTexture = atlas.Texture;
		TDBitmap bitmap = ScriptableObject.CreateInstance<TDBitmap>();
		bitmap.name = name;
		bitmap.SizeInTexels = texels;
		bitmap.SetUVs(0f, 0f, texels.x, texels.y, false, texels);
		bitmap.Atlas = atlas;
		return bitmap;
	}
}
