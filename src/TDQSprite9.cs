/*
 * A quad showing a sprite stretched to Size, which can be shown flipped or turned
 * (TransformMode). The sprite's UVs are mapped onto TDQuad's four corners, so changing either
 * rebuilds the quad.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TDQSprite9 : TDQuad
{
	[SerializeField, HideInInspector]
	Sprite sprite;
	[SerializeField, HideInInspector]
	TDBitmap.TransformModes transformMode;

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

	public TDBitmap.TransformModes TransformMode
	{
		get { return transformMode; }
		set
		{
			if (transformMode != value)
			{
				transformMode = value;
				UpdateVerts();
			}
		}
	}

	public override void UpdateVerts()
	{
		if (mesh == null || vertices == null)
		{
			return;
		}
		base.UpdateVerts();
		if (sprite == null)
		{
			return;
		}
		// Outer UVs are (left, bottom, right, top); the corners go top left, top right, bottom
		// left, bottom right.
		Vector4 outer = UnityEngine.Sprites.DataUtility.GetOuterUV(sprite);
		Vector2[] uv = new Vector2[4];
		for (int i = 0; i < 4; ++i)
		{
			Vector2 p = TDQStretch.TransformedPoint(transformMode, i & 1, i >> 1);
			uv[i] = new Vector2(Mathf.Lerp(outer.x, outer.z, p.x), Mathf.Lerp(outer.w, outer.y, p.y));
		}
		mesh.uv = uv;
	}
}
