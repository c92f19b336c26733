/*
 * Sun rays round this object's centre, built as one mesh. Each stripe of def is a ring between
 * its two radii (radius[0] inside, radius[1] outside) cut into count rays with equal gaps between
 * them; a count of 0 fills the whole ring, so radius 0 to r makes a disc. Ray i takes colour
 * colours[i % colours.Length]. Code that changes def calls UpdateMesh to rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TDRotaryStripes : MonoBehaviour
{
	[Serializable]
	public class Stripe
	{
		public int count = 16;
		public float[] radius = new float[] { 0f, 10f };
		public Color32[] colours = new Color32[] { new Color32(255, 255, 255, 255) };
	}

	[Serializable]
	public class Def
	{
		public Stripe[] stripes = new Stripe[0];
	}

	public Def def = new Def();
	/// <summary>
	/// Edges per full turn; a ray gets its share, at least one.
	/// </summary>
	public int segments = 64;

	Mesh mesh;

	void Awake()
	{
		UpdateMesh();
	}

	public void UpdateMesh()
	{
		if (mesh == null)
		{
			mesh = new Mesh();
			mesh.hideFlags = HideFlags.DontSave;
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter == null)
			{
				filter = gameObject.AddComponent<MeshFilter>();
			}
			filter.mesh = mesh;
		}
		List<Vector3> verts = new List<Vector3>();
		List<Color32> cols = new List<Color32>();
		List<int> tris = new List<int>();
		for (int s = 0; s < def.stripes.Length; ++s)
		{
			Stripe stripe = def.stripes[s];
			if (stripe == null || stripe.radius == null || stripe.radius.Length < 2)
			{
				continue;
			}
			int rays = Mathf.Max(1, stripe.count);
			// A ray covers half its share of the turn, so rays and gaps are the same width.
			float share = 360f / rays;
			float width = stripe.count > 0 ? share * 0.5f : 360f;
			int steps = Mathf.Max(1, (int)Math.Ceiling(segments * width / 360f));
			for (int r = 0; r < rays; ++r)
			{
				Color32 col = (stripe.colours != null && stripe.colours.Length > 0) ? stripe.colours[r % stripe.colours.Length] : new Color32(255, 255, 255, 255);
				for (int i = 0; i < steps; ++i)
				{
					float a0 = (r * share + width * i / steps) * Mathf.Deg2Rad;
					float a1 = (r * share + width * (i + 1) / steps) * Mathf.Deg2Rad;
					AddQuad(verts, cols, tris, a0, a1, stripe.radius[0], stripe.radius[1], col);
				}
			}
		}
		mesh.Clear();
		mesh.vertices = verts.ToArray();
		mesh.colors32 = cols.ToArray();
		mesh.SetTriangles(tris.ToArray(), 0);
	}

	/// <summary>
	/// One piece of a ray: the ring between the radii from angle a0 to a1, measured from straight
	/// up and turning clockwise.
	/// </summary>
	static void AddQuad(List<Vector3> verts, List<Color32> cols, List<int> tris, float a0, float a1, float inner, float outer, Color32 col)
	{
		int first = verts.Count;
		verts.Add(new Vector3(Mathf.Sin(a0) * inner, Mathf.Cos(a0) * inner, 0f));
		verts.Add(new Vector3(Mathf.Sin(a0) * outer, Mathf.Cos(a0) * outer, 0f));
		verts.Add(new Vector3(Mathf.Sin(a1) * inner, Mathf.Cos(a1) * inner, 0f));
		verts.Add(new Vector3(Mathf.Sin(a1) * outer, Mathf.Cos(a1) * outer, 0f));
		for (int i = 0; i < 4; ++i)
		{
			cols.Add(col);
		}
		tris.Add(first);
		tris.Add(first + 1);
		tris.Add(first + 2);
		tris.Add(first + 2);
		tris.Add(first + 1);
		tris.Add(first + 3);
	}
}
