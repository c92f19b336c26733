/*
 * Describes one sprite cut from an atlas texture: its size in texels, a per-axis texel-to-pixel
 * factor, four corner vertices in texel and pixel space, and their UVs. SetUVs builds the corners
 * and UVs from a pixel rectangle, and the pixel corners are kept equal to the texel corners scaled
 * by texelSize. TransfomedVerts derives flipped or rotated copies of the corners for drawing.
 * Corners run top-left, top-right, bottom-left, bottom-right, with y growing negative downward.
 * Setting the texel size, texel factor or guides refreshes every loaded TDQStretch that uses this
 * bitmap.
 */
using UnityEngine;
using System;

[Serializable()]
public class TDBitmap : ScriptableObject
{
	/// <summary>
	/// Order matters: the two 90-degree rotations come last, and SizeInPixelsTransformed treats
	/// every value from Rotate90CW onward as swapping width and height.
	/// </summary>
	public enum TransformModes
	{
		None,
		Rotate180,
		FlipV,
		FlipH,
		FlipHV,
		Rotate90CW,
		Rotate90CCW
	}
	
	#region Public members
	[SerializeField]
	Vector2 sizeInPixels;
	[SerializeField]
	Vector2 sizeInTexels;
	[SerializeField]
	Vector2 origTextureSize;
	public bool isTrimmedX;
	public bool isTrimmedY;
	public Vector2[] uvs = new Vector2[4];
	[SerializeField]
	Rect guides;
	[SerializeField]
	TDAtlas atlas;
	[SerializeField]
	Vector3[] texelVerts = new Vector3[4];
	Vector3[] pixelVerts = new Vector3[4];
	[SerializeField, HideInInspector]
	Vector2 texelSize = new Vector2(1, 1);

	
	/// <summary>
	/// These are two triangles over corners 0 top-left, 1 top-right, 2 bottom-left and 3
	/// bottom-right. The array is static, so every bitmap and every caller of Indices shares the
	/// same instance.
	/// </summary>
	public static int[] indices = {0, 1, 2, 2, 1, 3};

	/// <summary>
	/// SetUVs insets each UV edge by 1/texelRounding of a texel. With 10 and a 256-wide texture,
	/// the left edge moves right by 1/2560.
	/// </summary>
	public static float texelRounding = 10;
	#endregion
	
	#region Exposed properties
	[ExposeProperty(Labels=new string[] {"Width", "Height"}, readOnly=true)]
	public Vector2 SizeInPixels
	{
		get
		{
			return sizeInPixels;
		}
	}
	
	public Vector2 SizeInPixelsTransformed(TransformModes transfromMode)
	{
		if (transfromMode >= TransformModes.Rotate90CW)
			return new Vector2(sizeInPixels.y, sizeInPixels.x);
		return sizeInPixels;
	}
	
	public float WidthInPixels
	{
		get
		{
			return sizeInPixels.x;
		}
	}
	
	public float HeightInPixels
	{
		get
		{
			return sizeInPixels.y;
		}
		set
		{
			sizeInPixels.y = value;
		}
	}
	
	[ExposeProperty(Labels=new string[] {"Width", "Height"}, readOnly=true)]
	public Vector2 SizeInTexels
	{
		get
		{
			return sizeInTexels;
		}
		set
		{
			if (value != sizeInTexels)
			{
				sizeInTexels = value;
				sizeInPixels = Vector2.Scale(sizeInTexels, texelSize);
				UpdateDependants();
			}
		}
	}

	public Vector3[] Verts
	{
		get
		{
			return pixelVerts;
		}
	}
	
	/// <summary>
	/// This returns fresh arrays, leaving the bitmap's own corners and UVs untouched. The anchor is
	/// a fraction of the transformed size: with anchor2 (0.5, 0.5) a 64x32 sprite shifts by (-32,
	/// 16), centring it. Every z is raised by 1 before scale multiplies each axis.
	/// </summary>
	public void TransfomedVerts(Vector2 scale, TransformModes transformMode, Vector2 anchor2, out Vector3[] verts, out Vector2[] uvs)
	{
		verts = new Vector3[4];
		Vector3 anchor = new Vector3();
		if (transformMode == TransformModes.Rotate90CW || transformMode == TransformModes.Rotate90CCW)
		{
            anchor.x = -anchor2.x * sizeInPixels.y;
            anchor.y = anchor2.y * sizeInPixels.x;
		}
		else
		{
			anchor.x = -anchor2.x * sizeInPixels.x;
			anchor.y = anchor2.y * sizeInPixels.y;
		}
		anchor.z = 1;
		
		switch (transformMode)
		{
		case TransformModes.None:
			for (int i = 0; i < 4; i++)
			{
				verts[i] = Vector3.Scale(Verts[i] + anchor,	scale);
			}
			uvs = this.uvs.Clone() as Vector2[];
			break;
		// Rows swap (0 with 2, 1 with 3), and y mirrors as -height - y. With height 32, a top y of
		// 0 becomes -32 and a bottom y of -32 becomes 0.
		case TransformModes.FlipV:
			uvs = new Vector2[4];
			verts[0] = Vector3.Scale(new Vector3(Verts[2].x,  -sizeInPixels.y-Verts[2].y, Verts[2].z) + anchor, scale);
			uvs[0] = this.uvs[2];
			verts[1] = Vector3.Scale(new Vector3(Verts[3].x, -sizeInPixels.y-Verts[3].y, Verts[3].z) + anchor, scale);
			uvs[1] = this.uvs[3];
			verts[2] = Vector3.Scale(new Vector3(Verts[0].x, -sizeInPixels.y-Verts[0].y, Verts[0].z) + anchor, scale);
			uvs[2] = this.uvs[0];
			verts[3] = Vector3.Scale(new Vector3(Verts[1].x, -sizeInPixels.y-Verts[1].y, Verts[1].z) + anchor, scale);
			uvs[3] = this.uvs[1];
			break;
		case TransformModes.FlipH:
			uvs = new Vector2[4];
			for (int i = 0; i < 4; i++)
			{
				verts[i] = Vector3.Scale(new Vector3(sizeInPixels.x-Verts[i^1].x, Verts[i^1].y, Verts[i^1].z) + anchor, scale);
				uvs[i] = this.uvs[i^1];
			}
			break;
		// Reversing the order with 3-i mirrors both axes, and a double flip equals a half turn, so
		// both modes share this result.
		case TransformModes.Rotate180:
		case TransformModes.FlipHV:
			uvs = new Vector2[4];
			for (int i = 0; i < 4; i++)
			{
				verts[i] = Vector3.Scale(new Vector3(sizeInPixels.x-Verts[3-i].x,  -sizeInPixels.y-Verts[3-i].y, Verts[3-i].z) + anchor, scale);
				uvs[i] = this.uvs[3-i];
			}
			break;
		// With vertex 0 at the origin, the top-left corner lands at verts[1] as (height, 0), the
		// new top-right. The rotated width is the old height.
		case TransformModes.Rotate90CW:
		{
			float x = sizeInPixels.y;
			uvs = new Vector2[4];
			verts[0] = Vector3.Scale(new Vector3(x + Verts[2].y, -Verts[2].x, Verts[2].z) + anchor, scale);
			uvs[0] = this.uvs[2];
			verts[1] = Vector3.Scale(new Vector3(x + Verts[0].y, -Verts[0].x, Verts[0].z) + anchor, scale);
			uvs[1] = this.uvs[0];
			verts[2] = Vector3.Scale(new Vector3(x + Verts[3].y, -Verts[3].x, Verts[3].z) + anchor, scale);
			uvs[2] = this.uvs[3];
			verts[3] = Vector3.Scale(new Vector3(x +  Verts[1].y, -Verts[1].x, Verts[1].z) + anchor, scale);
			uvs[3] = this.uvs[1];
			break;
		}
		case TransformModes.Rotate90CCW:
		{
			float x = sizeInPixels.x;
			uvs = new Vector2[4];
			verts[0] = Vector3.Scale(new Vector3(-Verts[1].y, -x + Verts[1].x, Verts[1].z) + anchor, scale);
			uvs[0] = this.uvs[1];
			verts[1] = Vector3.Scale(new Vector3(-Verts[3].y, -x + Verts[3].x, Verts[3].z) + anchor, scale);
			uvs[1] = this.uvs[3];
			verts[2] = Vector3.Scale(new Vector3(-Verts[0].y, -x + Verts[0].x, Verts[0].z) + anchor, scale);
			uvs[2] = this.uvs[0];
			verts[3] = Vector3.Scale(new Vector3(-Verts[2].y, -x + Verts[2].x, Verts[2].z) + anchor, scale);
			uvs[3] = this.uvs[2];
			break;
		}
		default:
			uvs = this.uvs.Clone() as Vector2[];
			break;
		}
	}
	
	[ExposeProperty]
	public bool IsTrimmedX
	{
		get
		{
			return isTrimmedX;
		}
	}
	
	[ExposeProperty]
	public bool IsTrimmedY
	{
		get
		{
			return isTrimmedY;
		}
	}

	public int[] Indices	
	{
		get 
		{			
			return indices;
		}
	}
	
	[ExposeProperty(Labels=new string[] {"U", "V"})]
	public Vector2 TexelSize
	{
		get
		{
			return texelSize;
		}
		set
		{
			if (texelSize != value)
			{
				texelSize = value;
				if (texelSize.x < 0.001f)
					texelSize.x = 0.001f;
				if (texelSize.y < 0.001f)
					texelSize.y = 0.001f;
				sizeInPixels = Vector2.Scale(sizeInTexels, texelSize);
				UpdatePixelVerts();
				UpdateDependants();
			}
		}
	}
	#endregion
	
    /// <summary>
    /// pixelVerts is not serialized, so it is rebuilt from texelVerts whenever the asset loads or
    /// is enabled.
    /// </summary>
    void OnEnable()
    {
       	UpdatePixelVerts();		
    }
	
	#region Properties
	public Rect Guides
	{
		get
		{
			return guides;
		}
		set
		{
			if (value != guides)
			{
				guides = value;
				UpdateDependants();
			}
		}
	}
	
	/// <summary>
	/// Unity's Rect.xMin setter keeps xMax fixed, so moving the left guide also changes the width
	/// that GuideRight returns. GuideTop does the same to yMin and the height GuideBottom returns.
	/// </summary>
	public float GuideLeft
	{
		get
		{
			return guides.xMin;
		}
		set
		{
			if (value != guides.xMin)
			{
				guides.xMin = value;
				UpdateDependants();
			}
		}
	}
	
	public float GuideRight
	{
		get
		{
			return guides.width;
		}
		set
		{
			if (value != guides.width)
			{
				guides.width = value;
				UpdateDependants();
			}
		}
	}
	
	public float GuideTop
	{
		get
		{
			return guides.yMin;
		}
		set
		{
			if (value != guides.yMin)
			{
				guides.yMin = value;
				UpdateDependants();
			}
		}
	}
	
	public float GuideBottom
	{
		get
		{
			return guides.height;
		}
		set
		{
			if (value != guides.height)
			{
				guides.height = value;
				UpdateDependants();
			}
		}
	}
	
	public TDAtlas Atlas
	{
		get
		{
			return atlas;
		}
		set
		{
			if (value != atlas)
			{
				atlas = value;
				// UVs are scaled by the old texture size over the new one, so each keeps its pixel
				// distance from the UV origin. Going from a 512 to a 1024 texture turns 0.5 into
				// 0.25. Without a texture the factor is 1 and origTextureSize stays as it was.
				if (atlas != null)
				{
					Texture tex = atlas.Texture;
					Vector2 dim;
					if (tex)
						dim = origTextureSize;
					else
						dim = new Vector2(1, 1);
					if (tex)
					{
						dim.x /= tex.width;
						dim.y /= tex.height;
						origTextureSize = new Vector2(tex.width, tex.height);
					}
					for (int i = 0; i < 4; i++)
					{
						uvs[i].Scale(dim);
					}
				}
			}
		}
	}
	#endregion

	#region Functions
	/// <summary>
	/// x, y, w and h form a pixel rectangle measured from the texture's top-left. Vertex 0 stays
	/// put: vertices 1 and 3 get its x + w, and vertices 2 and 3 get its y - h. A rotated region is
	/// stored h wide and w tall, so the sizes swap before UVs are computed.
	/// </summary>
	public void SetUVs(float x, float y, float w, float h, bool rotated, Vector2 origTextureSize)
	{
		this.origTextureSize = origTextureSize;
	
		texelVerts[3].x = texelVerts[1].x = texelVerts[0].x + w;
		texelVerts[3].y = texelVerts[2].y = texelVerts[0].y - h;
		UpdatePixelVerts();
		if (rotated)
		{
			float t = w;
			w = h;
			h = t;
		}
		float unitw = 1.0f/origTextureSize.x;
		float unith = 1.0f/origTextureSize.y;
		x *= unitw;
		w *= unitw;
		y *= unith;
		h *= unith;
		float roundingw = 1.0f/(origTextureSize.x*texelRounding);
		float roundingh = 1.0f/(origTextureSize.y*texelRounding);
		x += roundingw;
		y += roundingh;
		w -= roundingw*2;
		h -= roundingh*2;
		// This converts the top-origin y to Unity's bottom-origin UV. Ignoring the inset, y 0 and
		// h 32 in a 256-tall texture give y 0.875, putting the top edge at 1.
		y = 1.0f-y-h;	
		
		if (rotated)
		{
			uvs[0].x = x+w;
			uvs[0].y = y+h;
			uvs[1].x = x+w;
			uvs[1].y = y;
			uvs[2].x = x;
			uvs[2].y = y+h;
			uvs[3].x = x;
			uvs[3].y = y;			
		}
		else
		{
			uvs[0].x = uvs[2].x = x;
			uvs[1].x = uvs[3].x = x+w;
			uvs[2].y = uvs[3].y = y;
			uvs[0].y = uvs[1].y = y+h;			
		}
	}

	public void UpdatePixelVerts()
	{
		for (int i = 0; i < 4; i++) pixelVerts[i] = Vector3.Scale(texelVerts[i], texelSize);
	}
	
    /// <summary>
    /// All four corners move together so vertex 0 lands at (x, -y), with y given growing downward.
    /// From (0, 0), SetVert0(10, 5) shifts every corner by (10, -5). Dependants are not notified.
    /// </summary>
    public void SetVert0(float x, float y)
    {
        Vector3 offset = new Vector3(x - texelVerts[0].x, -y - texelVerts[0].y);
        for (int i = 0; i < 4; i++)
        {
            texelVerts[i] += offset;
            pixelVerts[i] = Vector3.Scale(texelVerts[i], texelSize);
        }
    }
	
	/// <summary>
	/// Every loaded TDQStretch is searched on each call, so the cost grows with the scene. Only
	/// those whose Bitmap is this asset are refreshed.
	/// </summary>
	public void UpdateDependants()
	{
		TDQStretch[] quads = (TDQStretch[])TDQStretch.FindObjectsOfType(typeof (TDQStretch));
		foreach (TDQStretch quad in quads)
		{
			if (quad.Bitmap == this)
				quad.UpdateFromBitmap();
		}
	}
	#endregion
}
