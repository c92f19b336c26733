/*
 * A quad showing a TDBitmap nine-sliced to Size: the bitmap's guides (left, right, top and bottom
 * border lengths in pixels) keep their size in units, at one unit a pixel, and the middle
 * stretches; borders wider than the quad shrink to fit. The bitmap can be shown flipped or turned
 * (transformMode). The mesh is a 4 by 4 grid of vertices built in UpdateVerts; subclasses can
 * claim larger buffers (ClaimBuffers) and write the mesh their own way (UpdateVertsApply).
 */
using UnityEngine;

[ExecuteInEditMode]
public class TDQStretch : TDQuad
{
	[SerializeField, HideInInspector]
	protected TDBitmap bitmap;
	[SerializeField, HideInInspector]
	protected TDBitmap.TransformModes transformMode;

	[System.NonSerialized]
	protected Vector2[] uvs;
	/// <summary>
	/// Each vertex's place across (x) and down (y) the quad, 0 to 1, for corner colour shading.
	/// </summary>
	[System.NonSerialized]
	Vector2[] shading;

	const int gridSize = 4;

	[ExposeProperty]
	public TDBitmap Bitmap
	{
		get { return bitmap; }
		set
		{
			if (bitmap != value)
			{
				bitmap = value;
				UpdateFromBitmap();
			}
		}
	}

	/// <summary>
	/// Rebuilds after the bitmap or its data changed, drawing with the bitmap's atlas material;
	/// without a bitmap the quad is hidden.
	/// </summary>
	public virtual void UpdateFromBitmap()
	{
		if (bitmap == null)
		{
			if (meshRenderer)
			{
				meshRenderer.enabled = false;
			}
			return;
		}
		UpdateVerts();
		if (meshRenderer)
		{
			if (bitmap.Atlas != null && bitmap.Atlas.material != null)
			{
				meshRenderer.sharedMaterial = bitmap.Atlas.material;
			}
			meshRenderer.enabled = enabled;
		}
	}

	/// <summary>
	/// Units per bitmap pixel on each axis, so the whole bitmap spans Size.
	/// </summary>
	protected Vector2 GetScale()
	{
		Vector2 pixels = bitmap.SizeInPixelsTransformed(transformMode);
		return new Vector2(pixels.x != 0 ? size.x / pixels.x : 1f, pixels.y != 0 ? size.y / pixels.y : 1f);
	}

	/// <summary>
	/// Makes sure the vertex, UV and index buffers fit; they are only reallocated on a change of
	/// size.
	/// </summary>
	protected virtual void ClaimBuffers(int numVerts, int numTris)
	{
		if (vertices == null || vertices.Length != numVerts)
		{
			vertices = new Vector3[numVerts];
		}
		if (uvs == null || uvs.Length != numVerts)
		{
			uvs = new Vector2[numVerts];
		}
		if (shading == null || shading.Length != numVerts)
		{
			shading = new Vector2[numVerts];
		}
		if (indices == null || indices.Length != numTris * 3)
		{
			indices = new int[numTris * 3];
		}
	}

	public override void UpdateVerts()
	{
		if (bitmap == null || mesh == null)
		{
			return;
		}
		ClaimBuffers(gridSize * gridSize, (gridSize - 1) * (gridSize - 1) * 2);

		Vector2 pixels = bitmap.SizeInPixelsTransformed(transformMode);
		float[] borderX = Borders(bitmap.GuideLeft, bitmap.GuideRight, size.x);
		float[] borderY = Borders(bitmap.GuideTop, bitmap.GuideBottom, size.y);
		// Where the grid lines fall in the bitmap, as a fraction of it.
		float[] s = { 0f, Fraction(bitmap.GuideLeft, pixels.x), 1f - Fraction(bitmap.GuideRight, pixels.x), 1f };
		float[] t = { 0f, Fraction(bitmap.GuideTop, pixels.y), 1f - Fraction(bitmap.GuideBottom, pixels.y), 1f };
		float[] x = { 0f, borderX[0], size.x - borderX[1], size.x };
		float[] y = { 0f, borderY[0], size.y - borderY[1], size.y };

		// The same anchoring as TDQuad: the anchored corner at (-ax * width, ay * height), y down.
		float left = -anchorVector.x * size.x;
		float top = anchorVector.y * size.y;
		for (int row = 0; row < gridSize; ++row)
		{
			for (int col = 0; col < gridSize; ++col)
			{
				int v = row * gridSize + col;
				vertices[v] = new Vector3(left + x[col], top - y[row], 1f);
				uvs[v] = BitmapUV(TransformedPoint(transformMode, s[col], t[row]));
				shading[v] = new Vector2(size.x != 0 ? x[col] / size.x : 0f, size.y != 0 ? y[row] / size.y : 0f);
			}
		}
		int i = 0;
		for (int row = 0; row < gridSize - 1; ++row)
		{
			for (int col = 0; col < gridSize - 1; ++col)
			{
				// Two triangles a cell, wound like TDQuad's.
				int a = row * gridSize + col;
				indices[i++] = a;
				indices[i++] = a + 1;
				indices[i++] = a + gridSize;
				indices[i++] = a + gridSize;
				indices[i++] = a + 1;
				indices[i++] = a + gridSize + 1;
			}
		}

		float depthExt = depth * depthScale * 0.5f;
		UpdateVertsApply(new Vector3(size.x / 2, size.y / 2, depthExt), new Vector3(left + size.x / 2, top - size.y / 2, depthExt));
	}

	/// <summary>
	/// Writes the built buffers to the mesh, through the vertex modifier if there is one.
	/// </summary>
	protected virtual void UpdateVertsApply(Vector3 boundExtent, Vector3 boundCenter)
	{
		mesh.Clear();
		if (vertModifier != null)
		{
			mesh.vertices = vertModifier.TransformVerts(vertices, ref boundExtent, ref boundCenter);
		}
		else
		{
			mesh.vertices = vertices;
		}
		mesh.uv = uvs;
		UpdateColors();
		mesh.SetTriangles(indices, 0);
		bounds.extents = boundExtent;
		bounds.center = boundCenter;
		mesh.bounds = bounds;
	}

	/// <summary>
	/// Shades the grid from the four corner colours, so gradients run across the whole quad.
	/// </summary>
	public override void UpdateColors()
	{
		if (mesh == null || shading == null || vertices == null || shading.Length != vertices.Length)
		{
			return;
		}
		mesh.colors = Shade(Colors.colors, shading);
	}

	/// <summary>
	/// Each vertex's colour from the four corner colours, by its place across and down the quad.
	/// </summary>
	internal static Color[] Shade(Color[] corners, Vector2[] shading)
	{
		Color[] cols = new Color[shading.Length];
		for (int v = 0; v < shading.Length; ++v)
		{
			Color topCol = Color.Lerp(corners[0], corners[1], shading[v].x);
			Color bottomCol = Color.Lerp(corners[2], corners[3], shading[v].x);
			cols[v] = Color.Lerp(topCol, bottomCol, shading[v].y);
		}
		return cols;
	}

	/// <summary>
	/// The point of the untransformed bitmap (0,0 top left, 1,1 bottom right) shown at (s, t) of
	/// the quad under the given transform.
	/// </summary>
	public static Vector2 TransformedPoint(TDBitmap.TransformModes mode, float s, float t)
	{
		switch (mode)
		{
		case TDBitmap.TransformModes.FlipH:
			return new Vector2(1f - s, t);
		case TDBitmap.TransformModes.FlipV:
			return new Vector2(s, 1f - t);
		case TDBitmap.TransformModes.Rotate180:
		case TDBitmap.TransformModes.FlipHV:
			return new Vector2(1f - s, 1f - t);
		case TDBitmap.TransformModes.Rotate90CW:
			// Turning clockwise brings the bitmap's bottom-left corner to the top left.
			return new Vector2(t, 1f - s);
		case TDBitmap.TransformModes.Rotate90CCW:
			return new Vector2(1f - t, s);
		default:
			return new Vector2(s, t);
		}
	}

	/// <summary>
	/// Blends the bitmap's corner UVs (top left, top right, bottom left, bottom right).
	/// </summary>
	Vector2 BitmapUV(Vector2 p)
	{
		Vector2 topUV = Vector2.Lerp(bitmap.uvs[0], bitmap.uvs[1], p.x);
		Vector2 bottomUV = Vector2.Lerp(bitmap.uvs[2], bitmap.uvs[3], p.x);
		return Vector2.Lerp(topUV, bottomUV, p.y);
	}

	static float Fraction(float part, float whole)
	{
		return whole > 0f ? Mathf.Clamp01(part / whole) : 0f;
	}

	/// <summary>
	/// The two border lengths along one side, scaled down together when they do not fit.
	/// </summary>
	static float[] Borders(float first, float second, float length)
	{
		float total = first + second;
		if (total > length && total > 0f)
		{
			float shrink = Mathf.Max(0f, length) / total;
			return new float[] { first * shrink, second * shrink };
		}
		return new float[] { first, second };
	}
}
