/*
 * Builds a single four-vertex quad on the object's own MeshFilter and MeshRenderer, sized by size,
 * offset by a fractional anchor, with one colour per corner and a depth that stretches the bounds
 * along z. Awake allocates the vertex and index arrays and links the mesh, so it must run before
 * any setter that rebuilds geometry. Anchor and size setters call UpdateVerts, which rebuilds all
 * vertices, colours, triangles and bounds; colour setters only push colours. An optional
 * vertModifier transforms the vertices on their way into the mesh, while the vertices array keeps
 * the untransformed corners that ReapplyPerspective reuses.
 */
using UnityEngine;
using System;


[ExecuteInEditMode]
public class TDQuad : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    protected Vector2 anchorVector;

    [NonSerialized]
    protected Mesh mesh;

    [NonSerialized]
    protected int[] indices;
    [NonSerialized]
    protected Vector3[] vertices;
    [NonSerialized]
    protected Bounds bounds;
    [NonSerialized]
    protected bool Started;

    [NonSerialized]
    protected MeshRenderer meshRenderer;

    [NonSerialized]
    public TDQVertexModifierI vertModifier;

    [SerializeField, HideInInspector]
    protected float depth;

    public enum Anchors
    { Center, Top, Left, Bottom, Right, TopLeft, TopRight, BotLeft, BotRight, Custom };
    /// <summary>
    /// Indexed by the Anchors enum, so the order must match it; Custom has no entry. x runs from 0
    /// (left) to 1 (right) and y from 0 (top) to 1 (bottom).
    /// </summary>
    private Vector2[] anchors = new Vector2[]{
        new Vector2(.5f,.5f),//center
        new Vector2(.5f,0),//top
        new Vector2(0f,.5f),//left
        new Vector2(.5f,1f),//bot
        new Vector2(1,.5f),//right
        new Vector2(0,0),//top left 5
        new Vector2(1f,0),//top right
        new Vector2(0,1f),//bot left
        new Vector2(1f,1f)//bot right
    };

    [System.Serializable]
    public class QuadColors
    {
        public enum Types { SingleColor, VerticalGradient, HorizontalGradient, FourColors };

        public Types shadingType;
        /// <summary>
        /// One colour per vertex; both constructors make it four long.
        /// </summary>
        public Color[] colors;

        public QuadColors()
        {
            colors = new Color[4];
            for (int i = 0; i < 4; ++i)
            {
                colors[i] = Color.white;
            }
        }

        public QuadColors(Color col)
        {
            colors = new Color[4];
            for (int i = 0; i < 4; ++i)
            {
                colors[i] = col;
            }
        }

        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }
            // A non-QuadColors argument becomes null here and so compares unequal.
            return Equals(obj as QuadColors);
        }

        public void SetColor(Color c)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = c;
            }
        }

        public bool Equals(QuadColors c)
        {
            // If parameter is null return false:
            if ((object)c == null)
            {
                return false;
            }
            return (this.shadingType == c.shadingType &&
                    (this.colors[0] == c.colors[0]) &&
                    (this.colors[1] == c.colors[1]) &&
                    (this.colors[2] == c.colors[2]) &&
                    (this.colors[3] == c.colors[3]));
        }

        public override int GetHashCode()
        {
            // XORs the same fields that Equals compares, so equal instances hash alike.
            return ((int)shadingType) ^ colors[0].GetHashCode() ^ colors[1].GetHashCode()
                ^ colors[2].GetHashCode() ^ colors[3].GetHashCode();
        }
        }

    [SerializeField, HideInInspector]
    private QuadColors colors = new QuadColors();

    [ExposeProperty]
    public Anchors Anchor
    {
        get
        {
            // Only an exact match with a preset reports that preset; any other vector is Custom.
            for (int i = 0; i < anchors.Length; i++)
            {
                if (anchorVector == anchors[i])
                {
                    return (Anchors)i;
                }
            }
            return Anchors.Custom;
        }
        set
        {
            // Assigning Custom is ignored and leaves the current vector in place.
            if (value < Anchors.Custom)
            {
                AnchorVector = anchors[(int)value];
            }
        }
    }

    [ExposeProperty]
    public Vector2 AnchorVector
    {
        get { return this.anchorVector; }
        set
        {
            if (value != anchorVector)
            {
                anchorVector = value;
                UpdateVerts();
            }
        }
    }

    [ExposeProperty(customEditor = "editColors")]
    public QuadColors Colors
    {
        get { return this.colors; }
        set
        {
            // Field values are copied into the existing instance, so later edits to the passed
            // object do not reach the quad, and assigning the quad's own instance does nothing.
            // The value must not be null.
            if ((object)value != (object)colors)
            {
                colors.shadingType = value.shadingType;
                colors.colors[0] = value.colors[0];
                colors.colors[1] = value.colors[1];
                colors.colors[2] = value.colors[2];
                colors.colors[3] = value.colors[3];
                UpdateColors();
            }
        }
    }

    public Color Color
    {
        get { return this.colors.colors[0]; }
        set
        {
            // Only corner 0 is compared, so if it already equals the new colour the other corners
            // are left as they are.
            if (colors.colors[0] != value)
            {
                for (int i = 0; i < 4; ++i)
                {
                    colors.colors[i] = value;
                }
                UpdateColors();
            }
        }
    }

    protected static float depthScale = 20;


    [ExposeProperty]
    public float Depth
    {
        get
        { return this.depth; }
        set
        {
            if (this.depth != value)
            {
                this.depth = value;

                if (this.depth < 0)
                {
                    this.depth = 0;
                }
                // The bounds centre and half-extent in z are both depth * 10, so depth 2 spans z 0
                // to 40. Zero x or y extents are raised to 0.0001 so the bounds never collapse
                // flat. The mesh must already exist.
                float depthExt = depth * depthScale * .5f;
                bounds.center = new Vector3(bounds.center.x, bounds.center.y, depthExt);
                float extX = bounds.extents.x;
                float extY = bounds.extents.y;
                if (extX == 0)
                {
                    extX = .0001f;
                }
                if (extY == 0)
                {
                    extY = .0001f;
                }
                bounds.extents = new Vector3(extX, extY, depthExt);

                mesh.bounds = bounds;
            }
        }
    }

    public virtual void Awake()
    {
        vertices = new Vector3[4];
        // Two triangles sharing the edge between vertices 1 and 2.
        indices = new int[6] { 0, 1, 2, 2, 1, 3 };
        SetupLinkToMesh();
    }

    protected void SetupLinkToMesh()
    {
        if (!mesh)
        {
            // DontSave keeps the runtime mesh out of saved scenes and assets; the mesh is created
            // only once per component.
            mesh = new Mesh();
            mesh.hideFlags = HideFlags.DontSave;
        }

        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (!meshFilter)
        {
            gameObject.AddComponent<MeshFilter>();
            meshFilter = gameObject.GetComponent<MeshFilter>();
        }
        meshFilter.mesh = mesh;
        meshFilter.hideFlags = HideFlags.None;

        meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (meshRenderer == null)
        {
            gameObject.AddComponent<MeshRenderer>();
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
        }
        meshRenderer.hideFlags = HideFlags.None;
        // The renderer mirrors this component's enabled state so a disabled quad stays hidden.
        meshRenderer.enabled = this.enabled;

        UpdateVerts();
    }

    [ExposeProperty]
    public Vector2 Size
    {
        get { return size; }
        set
        {
            if (value != size)
            {
                size = value;
                UpdateVerts();
            }
        }
    }

    public Vector3 PlayMakerSize
    {
        get { return size; }
        set
        {
            // Only x and y are compared and stored; a change in z alone is ignored.
            if ((Vector2)value != size)
            {
                size = value;
                UpdateVerts();
            }
        }
    }

    public float SizeX
    {
        get { return size.x; }
        set
        {
            if (size.x != value)
            {
                size.x = value;
                UpdateVerts();
            }
        }
    }

    public float SizeY
    {
        get { return size.y; }
        set
        {
            if (size.y != value)
            {
                size.y = value;
                UpdateVerts();
            }
        }
    }

    public virtual Vector2 DefaultSize
    {
        get { return Vector2.one; }
    }

    public virtual Vector2 WorldSize
    {
        get { return size; }
        set
        {
            if (size != value)
            {
                size = value;
                UpdateVerts();
            }
        }
    }

    [SerializeField, HideInInspector]
    protected Vector2 size = new Vector2(1, 1);

    public void OnEnable()
    {
        EnableRenderer(true);
    }

    protected virtual void EnableRenderer(bool enabled)
    {
        // The renderer is null until SetupLinkToMesh has run.
        if (meshRenderer)
        {
            meshRenderer.enabled = enabled;
        }
    }

    void OnDisable()
    {
        if (meshRenderer)
        {
            meshRenderer.enabled = false;
        }
    }

    void OnDestroy()
    {
        if (mesh)
        {
            if (Application.isPlaying)
            {
                Destroy(mesh);
            }
            else
            {
                DestroyImmediate(mesh);
            }
            mesh = null;
        }
    }

    //called right after awake
    public virtual void Start()
    {
        UpdateVerts();
        Started = true;
    }

    public virtual void UpdateAfterEdit()
    {
        UpdateVerts();
    }
    
    public virtual void ReapplyPerspective()
    {
        // Re-runs the modifier over the stored untransformed corners without rebuilding them; with
        // no modifier nothing happens.
        if (mesh && vertModifier != null)
        {
            Vector3 boundExt = new Vector3(size.x / 2, size.y / 2, (depth * depthScale * 0.5f));
            Vector3 boundCent = new Vector3((vertices[3].x + vertices[0].x) / 2,
                                                    (vertices[3].y + vertices[0].y) / 2,
                                                     (depth * depthScale * 0.5f));
            mesh.vertices = vertModifier.TransformVerts(vertices, ref boundExt, ref boundCent);
            this.bounds.extents = boundExt;
            this.bounds.center = boundCent;
            mesh.bounds = bounds;
        }
    }

    public virtual void UpdateVerts()
    {
        // Vertex 0 is the anchored corner at (-ax * width, ay * height, 1); vertex 1 lies width to
        // the right and vertex 2 height below. Example: size (2, 1) with Center (0.5, 0.5) gives
        // (-1, 0.5), (1, 0.5), (-1, -0.5) and (1, -0.5), centred on the origin; TopLeft puts
        // vertex 0 at the origin and the quad extends right and down.
        Vector3 dominantVector = anchorVector;
        dominantVector.z = 1;
        dominantVector.x *= -size.x;
        dominantVector.y *= size.y;

        Vector3 left = new Vector3(size.x, 0, 0);
        Vector3 up = new Vector3(0, -size.y, 0);

        vertices[0] = dominantVector;
        vertices[1] = dominantVector + left;
        vertices[2] = dominantVector + up;
        vertices[3] = dominantVector + up + left;

        // The bounds centre is the midpoint of opposite corners 0 and 3; z uses the same depth *
        // 10 as the Depth setter.
        Vector3 boundExt = new Vector3(left.x / 2, Mathf.Abs(up.y) / 2, (depth * depthScale * 0.5f));
        Vector3 boundCent = new Vector3((vertices[3].x + vertices[0].x) / 2,
                                                (vertices[3].y + vertices[0].y) / 2,
                                                 (depth * depthScale * 0.5f));
        // The modifier may also adjust the bounds through the ref arguments.
        if (vertModifier != null)
        {
            mesh.vertices = vertModifier.TransformVerts(vertices, ref boundExt, ref boundCent);
        }
        else
        {
            mesh.vertices = vertices;
        }
        mesh.colors = colors.colors;
        mesh.SetTriangles(indices, 0);
        bounds.extents = boundExt;
        bounds.center = boundCent;
        mesh.bounds = bounds;
    }

    public virtual void UpdateColors()
    {
        // Unity rejects a colour array whose length differs from the vertex count, so colours are
        // written only while the mesh holds exactly four vertices; a null mesh before Awake is
        // also skipped.
        if (mesh != null && mesh.vertices.Length == colors.colors.Length)
        {
            mesh.colors = colors.colors;
        }
    }
}
