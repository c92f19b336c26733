using UnityEngine;

[ExecuteInEditMode]
public class TDQMaterial : TDQuad
{
	public enum SizeModes
	{
		Scale,
		Absolute
	}

	#region Member Fields
	[HideInInspector, SerializeField]
	TDBitmap.TransformModes transformMode;
	[HideInInspector, SerializeField]
	SizeModes sizeMode;
	[HideInInspector, SerializeField]
	private Material material;
    [System.NonSerialized]
    protected Vector2[] uvs;
    [System.NonSerialized]
    private bool showDebugLogging = true;
	#endregion

	#region Exposed Properties
	[ExposeProperty]
	public SizeModes SizeMode
	{
		set
		{
			if (value != sizeMode)
			{
				// The scale is read under the old mode and written under the new one, so switching
				// modes keeps the quad's visible size.
				Vector2 scale = GetScale();
				sizeMode = value;
				SetScale(scale);
			}
		}
		get
		{
			return sizeMode;
		}
	}
	Vector2 sizeInPixels = Vector2.one;
	Vector2 SizeInPixelsTransformed(TDBitmap.TransformModes transfromMode)
	{
		if (transfromMode >= TDBitmap.TransformModes.Rotate90CW)
			return new Vector2(sizeInPixels.y, sizeInPixels.x);
		return sizeInPixels;
	}
	public override Vector2 DefaultSize 
	{
		get
		{
			return SizeInPixelsTransformed(transformMode);
		}
	}

	/// <summary>
	/// Get the rectangle that bounds the Quad, based on the transform of the Quad.
	/// </summary>
	public override Vector2 WorldSize
	{	
		get
		{
			// In Absolute mode size is world units. In Scale mode it multiplies the texture's
			// pixel size. With a 256x128 texture and a scale of (2, 1), the quad is 512x128.
			if (sizeMode == TDQMaterial.SizeModes.Absolute) return size;
			Vector2 ret = SizeInPixelsTransformed(transformMode);
			ret.x *= size.x;
			ret.y *= size.y;
			return ret;
		}
		set
		{
			if (sizeMode == TDQMaterial.SizeModes.Absolute)
			{
			 	if (value != size) // Test we actually have a change
	            {
		            size = value;
		            UpdateVerts();
	            }
			}
			else
			{
				Vector2 sipt = SizeInPixelsTransformed(transformMode);
				// Divides by the pixel size, which never drops to zero here because
				// UpdateSizeInPixels falls back to (1, 1).
				sipt.x = value.x/sipt.x;
				sipt.y = value.y/sipt.y;
                if (sipt != size) // Test we actually have a change
                {
                    Size = sipt;
                }
			}
		}
	}
	
	public Vector2 GetScale()
	{
        Vector2 ret;
		if (sizeMode == TDQMaterial.SizeModes.Scale)
		{
            ret = size;
        }
        else
        {
			Vector2 sipt = SizeInPixelsTransformed(transformMode);
			ret.x = size.x/sipt.x;
			ret.y = size.y/sipt.y;			
        }
        return ret;
	}
	
	void SetScale(Vector2 scale)
	{
		if (sizeMode == TDQMaterial.SizeModes.Scale)
		{
			size = scale;
		}
		else
		{
			Vector2 sipt = SizeInPixelsTransformed(transformMode);
			size.x = scale.x*sipt.x;
			size.y = scale.y*sipt.y;
		}
	}

	/// <summary>
	/// Gets/sets the material that will be applied to the Quad.
	/// </summary>
	[ExposeProperty]
	public Material Material
	{
		set
		{
			if (material != value)
			{
				material = value;
				UpdateSizeInPixels();
				UpdateFromMaterial();
			}
		}
		get
		{
			return material;	
		}
	}
	#endregion
	
	void UpdateSizeInPixels()
	{
		if (material && material.mainTexture)
		{
			// Pixel size counts tiling: a 256 texture with a texture scale of 0.5 gives 128.
			sizeInPixels.x = material.mainTexture.width * material.mainTextureScale.x;
			sizeInPixels.y = material.mainTexture.height * material.mainTextureScale.y;
		}
		else
		{
			sizeInPixels = Vector2.one;
		}
	}
	
    #region Unity callbacks
	/// <summary>
	/// Sets up the vertices, UVs and indices and the link between code and Unity.
	/// </summary>
    public override void Awake()
    {	
        vertices = new Vector3[]
        {
            Vector3.zero, // The origin point of this Quad
            Vector3.zero, // Gets replaced with the other vertices
            Vector3.zero,
            Vector3.zero
        };
        uvs = new Vector2[]
        {
            new Vector2(0, 1),
            new Vector2(1, 1),
            new Vector2(0, 0),
            new Vector2(1, 0),
        };
        indices = new int[]
        {
            0, 1, 2, 2, 1, 3,
        };
        SetupLinkToMesh();
    }

	/// <summary>
	/// This gets called when Unity first renders this component or when the Quad gets enabled if Awake has been run previously.
	/// </summary>
	public override void Start () 
	{
		UpdateSizeInPixels();
		if (material != null)
		{
			UpdateFromMaterial();
		}       
		Started = true;
	}
	
    void DebugLog(string message)
    {
        if (showDebugLogging) Debug.Log(message);
    }
    #endregion

    #region Public Methods
	/// <summary>
	/// Reapplies the material after an edit.
	/// </summary>
	public override void UpdateAfterEdit()
	{
		UpdateFromMaterial();
	}
	
	/// <summary>
	/// Updates from material.  Call this after a change to the properties to get the material to use the new properties.
	/// </summary>
    public void UpdateFromMaterial()
    {
		// Returns early when no renderer is linked, so setting the material alone does not update
		// the mesh.
		if (!meshRenderer) return;
        if (material != null)
        {            
            UpdateVerts();
            if (mesh) mesh.RecalculateNormals();
			meshRenderer.enabled = true;
            meshRenderer.material = material;
        }
		else
			meshRenderer.enabled = false;
    }

	/// <summary>
	/// Recalculates the vertices.  Override this function in derived classes to layout the quad.  Do not call directly (see Update).
	/// </summary>
	public override void UpdateVerts()
	{
		if (!material || vertices == null) return;
		Vector3 origin = anchorVector;
		Vector2 worldSize = WorldSize;
		origin.z = 1;
		origin.x *= -worldSize.x;
		origin.y *= worldSize.y;
		Vector3 xvec = new Vector3(worldSize.x, 0, 0);
		// Quads grow down from the anchor, so y is negative. Corner order matches the index list
		// 0,1,2,2,1,3.
		Vector3 yvec = new Vector3(0, -worldSize.y, 0);
		vertices[0] = origin;
		vertices[1] = origin+xvec;
		vertices[2] = origin+yvec;
		vertices[3] = origin+yvec+xvec;
        if (mesh)
        {
            mesh.Clear();
            // The bounds come from the flat quad and are passed by reference, so a vertex modifier
            // can widen them for bent geometry.
            Vector3 extent = new Vector3(xvec.x/2, Mathf.Abs(yvec.y)/2, depth*depthScale*0.5f);
			Vector3 center = new Vector3((vertices[3].x+vertices[0].x)/2, (vertices[3].y+vertices[0].y)/2, depth*depthScale*0.5f);
			if (vertModifier != null)
                mesh.vertices = vertModifier.TransformVerts(vertices, ref extent, ref center);
            else
			    mesh.vertices = vertices;
            mesh.uv = uvs;
            mesh.colors = Colors.colors;
            mesh.SetTriangles(indices, 0);
	        bounds.extents = extent;
	        bounds.center = center;
            mesh.bounds = bounds;
        }
	}
    #endregion
}
