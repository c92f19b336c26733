/*
 * Gives a stretchable quad a second UV channel that lays a second bitmap, such as a mask, across
 * the whole quad, and keeps a material whose main texture and named second texture come from the
 * two bitmaps' atlases. Awake picks the material before the base setup runs: the user material
 * first, else a new one from the shader. Setting the second bitmap rebuilds through
 * UpdateFromBitmap, while setting the texture name, shader or material only re-syncs textures
 * through UpdateMaterial. UpdateVertsApply derives uvs2 from the finished vertex array and writes
 * vertices, both UV sets, colours, triangles and bounds to the mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TDQStretch2UVs : TDQStretch
{
    [SerializeField, HideInInspector]
    TDBitmap bitmap2;
    [System.NonSerialized]
    protected Vector2[] uvs2;


    [HideInInspector, SerializeField]
    Shader shader;
    Material material;

    [SerializeField, HideInInspector]
    Material userMaterial;

    [SerializeField, HideInInspector]
    string texture2Name = "_MaskTex";



    [ExposeProperty]
    public TDBitmap Bitmap2
    {
        get { return bitmap2; }
        set
        {
            if (bitmap2 != value)
            {
                bitmap2 = value;
                UpdateFromBitmap();
            }
        }
    }

    [ExposeProperty]
    public string Texture2Name
    {
        get { return texture2Name; }
        set
        {
            if (texture2Name != value)
            {
                texture2Name = value;
                UpdateMaterial();
            }
        }
    }

    [ExposeProperty]
    public Shader Shader
    {
        get { return shader; }
        set
        {
            if (shader != value)
            {
                shader = value;
                Material oldMaterial = material;
                if (shader != null)
                {
                    // A fresh material is created on every shader change, so the texture bindings
                    // are reapplied right after.
                    material = new Material(shader);
                }
                else
                {
                    material = null;
                }
                if ((oldMaterial != null) && (oldMaterial != userMaterial))
                {
                    if (meshRenderer && (meshRenderer.sharedMaterial == oldMaterial))
                    {
                        meshRenderer.sharedMaterial = material;
                    }
                    if (Application.isPlaying) Destroy(oldMaterial); else DestroyImmediate(oldMaterial);
                }
                UpdateMaterial();
            }
        }
    }

    [ExposeProperty]
    public Material Material
    {
        get { return userMaterial; }
        set
        {
            if (userMaterial != value)
            {
                userMaterial = value;
                // The user's material object itself is used, so textures written by UpdateMaterial
                // land on it and on every renderer sharing it.
                material = userMaterial;
                UpdateMaterial();
            }
        }
    }


    void UpdateMaterial()
    {
        if ((material != null) && (bitmap != null))
        {
            // Textures are compared first so a material that already matches is left untouched.
            if (material.mainTexture != bitmap.Atlas.material.mainTexture)
            {
                material.mainTexture = bitmap.Atlas.material.mainTexture;
            }
            // Only shaders exposing a property of this name get the second atlas texture.
            if ((bitmap2 != null) && (material.HasProperty(texture2Name)))
            {
                if (material.GetTexture(texture2Name) != bitmap2.Atlas.material.mainTexture)
                {
                    material.SetTexture(texture2Name, bitmap2.Atlas.material.mainTexture);
                }
            }
        }
    }

    public override void UpdateFromBitmap()
    {
        // Drawing needs the first bitmap plus either a second bitmap or a user material; otherwise
        // the renderer is hidden.
        if (bitmap != null && ((bitmap2!=null) || (userMaterial!=null)))
        {
            UpdateVerts();
            if (mesh)
            {
                mesh.RecalculateNormals();
            }
            if (meshRenderer)
            {
                this.UpdateMaterial();
                if (meshRenderer.sharedMaterial != material)
                {
                    meshRenderer.sharedMaterial = material;
                }
                meshRenderer.enabled = enabled;
            }
        }
        else
        {
            if (meshRenderer) meshRenderer.enabled = false;
        }
    }

    protected override void ClaimBuffers(int numVerts, int numTris)
    {
        base.ClaimBuffers(numVerts, numTris);

        // uvs2 is reallocated only when the vertex count changes, keeping its length equal to the
        // vertex array the mesh receives alongside it.
        if (uvs2 == null)
            uvs2 = new Vector2[numVerts];
        else
        if (numVerts != uvs2.Length) uvs2 = new Vector2[numVerts];
    }

    public override void Awake()
    {
        if (userMaterial != null)
        {
            this.material = userMaterial;
        }
        else
        if (shader != null)
        {
            this.material = new Material(shader);
        }
        else
        {
            material = null;
        }

        base.Awake();
    }

    protected override void UpdateVertsApply(Vector3 boundExtent, Vector3 boundCenter)
    {
        Vector2 scale = GetScale();

        Vector2 anch;
        // Quarter turns swap the bitmap's width and height for the anchor offset.
        if ((transformMode == TDBitmap.TransformModes.Rotate90CW) || (transformMode == TDBitmap.TransformModes.Rotate90CCW))
        {
            anch.x = -this.anchorVector.x * this.bitmap.SizeInPixels.y;
            anch.y = this.anchorVector.y * this.bitmap.SizeInPixels.x;
        }
        else
        {
            anch.x = -this.anchorVector.x * this.bitmap.SizeInPixels.x;
            anch.y = this.anchorVector.y * this.bitmap.SizeInPixels.y;
        }


        anch = Vector2.Scale(anch, scale);

        Vector2 quadSize = Vector2.Scale(bitmap.SizeInPixelsTransformed(transformMode), scale);

        Vector2 uvoffset;
        Vector2 uvscale;
        if (bitmap2 != null)
        {
            if ((bitmap2.isTrimmedX || bitmap2.isTrimmedY))
            {
                Debug.LogError("TDQStretch does not support trimmed sprites for the 2nd bitmap!");
            }
            // uvs[0] gives the UV origin and uvs[3] - uvs[0] the span that is stretched over the
            // quad.
            uvoffset = bitmap2.uvs[0];
            uvscale = bitmap2.uvs[3] - uvoffset;
        }
        else
        {
            // Without a second bitmap the full 0..1 range is used, with the top edge at v = 1.
            uvoffset = new Vector2(0, 1);
            uvscale = new Vector2(1, -1);
        }

        // This gives the UV span per pixel; y is negated because vertex y falls downward. Example
        // without a second bitmap and a 100 x 50 quad: uvscale becomes (0.01, 0.02), so the vertex
        // at anch maps to (0, 1) and the one at anch + (100, -50) maps to (1, 0).
        uvscale.x = uvscale.x / quadSize.x;
        uvscale.y = -uvscale.y / quadSize.y;


        for (int i = vertices.Length - 1; i >= 0; i--)
        {
            Vector2 vert2 = (Vector2)vertices[i] - anch;
            uvs2[i] = uvoffset + Vector2.Scale(vert2, uvscale);
        }


        if (mesh)
        {
            // Clearing first drops the old triangles so they never index past a shorter new vertex
            // array.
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
            mesh.uv2 = uvs2;
            this.UpdateColors();
            mesh.SetTriangles(this.indices, 0); //old versions only take int[]
            this.bounds.extents = boundExtent;
            this.bounds.center = boundCenter;
            mesh.bounds = bounds;
        }
    }
}
