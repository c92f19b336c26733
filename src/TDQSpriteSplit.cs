/*
 * A sprite on a quad split across its height into VDivisions strips, so a vertex modifier such as
 * TDQBones can bend it like a limb. The vertices run in two columns from the bottom up: vertex i
 * is the right edge of row i and vertex i + VDivisions + 1 the left edge, the order TDQBones
 * writes them in. Colours are shaded from the four corner colours.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TDQSpriteSplit : TDQuad
{
	[SerializeField, HideInInspector]
	Sprite sprite;
	[SerializeField, HideInInspector]
	int vDivisions = 4;

	/// <summary>
	/// Each vertex's place across (x) and down (y) the quad, 0 to 1.
	/// </summary>
	[System.NonSerialized]
	Vector2[] shading;

	public Sprite Sprite
	{
		get { return sprite; }
		set
		{
			if (sprite != value)
			{
				sprite = value;
				UpdateVerts();
			}
		}
	}

	public int VDivisions
	{
		get { return vDivisions; }
		set
		{
			value = Mathf.Max(1, value);
			if (vDivisions != value)
			{
				vDivisions = value;
				UpdateVerts();
			}
		}
	}

	public override void UpdateVerts()
	{
		if (mesh == null)
		{
			return;
		}
		int rows = vDivisions + 1;
		if (shading == null || vertices == null || vertices.Length != rows * 2)
		{
			vertices = new Vector3[rows * 2];
			shading = new Vector2[rows * 2];
			indices = new int[vDivisions * 6];
		}
		Vector4 outer = sprite != null ? UnityEngine.Sprites.DataUtility.GetOuterUV(sprite) : new Vector4(0f, 0f, 1f, 1f);
		Vector2[] uv = new Vector2[rows * 2];

		// The same anchoring as TDQuad: the anchored corner at (-ax * width, ay * height).
		float left = -anchorVector.x * size.x;
		float top = anchorVector.y * size.y;
		float bottom = top - size.y;
		for (int i = 0; i < rows; ++i)
		{
			float up = (float)i / vDivisions;
			float y = bottom + size.y * up;
			vertices[i] = new Vector3(left + size.x, y, 1f);
			vertices[i + rows] = new Vector3(left, y, 1f);
			shading[i] = new Vector2(1f, 1f - up);
			shading[i + rows] = new Vector2(0f, 1f - up);
			uv[i] = new Vector2(outer.z, Mathf.Lerp(outer.y, outer.w, up));
			uv[i + rows] = new Vector2(outer.x, Mathf.Lerp(outer.y, outer.w, up));
		}
		for (int i = 0; i < vDivisions; ++i)
		{
			int n = i * 6;
			indices[n] = i + rows;
			indices[n + 1] = i + rows + 1;
			indices[n + 2] = i;
			indices[n + 3] = i;
			indices[n + 4] = i + rows + 1;
			indices[n + 5] = i + 1;
		}

		float depthExt = depth * depthScale * 0.5f;
		Vector3 boundExt = new Vector3(size.x / 2, size.y / 2, depthExt);
		Vector3 boundCent = new Vector3(left + size.x / 2, top - size.y / 2, depthExt);
		mesh.Clear();
		if (vertModifier != null)
		{
			mesh.vertices = vertModifier.TransformVerts(vertices, ref boundExt, ref boundCent);
		}
		else
		{
			mesh.vertices = vertices;
		}
		mesh.uv = uv;
		UpdateColors();
		mesh.SetTriangles(indices, 0);
		bounds.extents = boundExt;
		bounds.center = boundCent;
		mesh.bounds = bounds;
	}

	public override void UpdateColors()
	{
		if (mesh == null || shading == null || vertices == null || shading.Length != vertices.Length)
		{
			return;
		}
		mesh.colors = TDQStretch.Shade(Colors.colors, shading);
	}
}
