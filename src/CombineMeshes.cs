/*
 * Holds settings and bookkeeping for combining geometry from many renderers. Materials are grouped
 * in MatInfo records, each MatInfo splits its meshes by texture into TexInfo records, and each
 * TexInfo holds MeshInfo entries. MeshInfo.Create turns a sprite or mesh renderer into vertices,
 * colours, UVs and indices in a root transform's local space, and also records the sorting layer,
 * the sorting order and the root-local depth. The component runs in edit mode and needs a
 * MeshRenderer and a MeshFilter on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent( typeof( MeshRenderer ) )]
[RequireComponent( typeof( MeshFilter ) )]
public class CombineMeshes : MonoBehaviour {
    
    [System.Serializable]
    public class ShaderReplace {
        public Shader replace;
        public Shader with;

        /// <summary>
        /// Unity does not serialize Dictionary fields, so this per-texture material cache is not
        /// saved with the component.
        /// </summary>
        [HideInInspector] public Dictionary<Texture, Material> materials;
        [HideInInspector] public Material untexturedMaterial;        
    }

    [System.Serializable]
    public class MatInfo {
        public Material material;
        public int sortingLayerID;
        public int sortingOrder;
        public bool foldedOut;

        public Material replaceWith;

        public Dictionary<Texture, TexInfo> textures = new Dictionary<Texture, TexInfo>();
        public TexInfo unTextured;
        
        public int vertexCount;
        public string name;

        /// <summary>
        /// Records only the renderer's sorting layer; sortingOrder stays 0 and the texture groups
        /// start empty.
        /// </summary>
        public MatInfo( Material m, Renderer r, string name ) {
            material = m;
            sortingLayerID = r.sortingLayerID;
            this.name = name;
        }
    }

    [System.Serializable]
    public class TexInfo {
        public Texture texture;
        public bool foldedOut;

        public List<MeshInfo> meshes = new List<MeshInfo>();
        public int vertexCount;
        public int indexCount;
        public int[] indices;

        public TexInfo( Texture tex ) {
            texture = tex;
        }
    }
    
    [System.Serializable]
    public class MeshInfo {
        public GameObject gameObject;
        public int vertexCount;
        public Vector3[] vertices;
        public Color32[] colors32;
        public Vector2[] uv;
        public int[] indices;
        public Bounds bounds;
        public int sortList = 0;
        public int sortOrder = 0;
        public float sortZ = 0;

        /// <summary>
        /// Builds a four-vertex quad from the sprite's local bounds: 0 is bottom-left, 1
        /// bottom-right, 2 top-left and 3 top-right. For bounds centred at (0,0) with size (2,1),
        /// vertex 0 is (-1,-0.5) and vertex 3 is (1,0.5).
        /// </summary>
        MeshInfo( Transform root, GameObject go, SpriteRenderer sr ) {
            Sprite s = sr.sprite;

            vertexCount = 4;
            vertices = new Vector3[vertexCount];
            colors32 = new Color32[ vertexCount ];
            uv = new Vector2[vertexCount];

            vertices[0].x = s.bounds.center.x - s.bounds.size.x / 2;
            vertices[0].y = s.bounds.center.y - s.bounds.size.y / 2;
            vertices[0].z = 0;

            vertices[3].x = s.bounds.center.x + s.bounds.size.x / 2;
            vertices[3].y = s.bounds.center.y + s.bounds.size.y / 2;
            vertices[3].z = 0;

            vertices[1].x = vertices[3].x;
            vertices[1].y = vertices[0].y;
            vertices[1].z = 0;

            vertices[2].x = vertices[0].x;
            vertices[2].y = vertices[3].y;
            vertices[2].z = 0;
            
            Color32 c = sr.color;

            for ( int i = 0; i < vertexCount; i++ ) {
                // Goes from sprite-local to world and then to root-local, so each sprite keeps its
                // placement relative to root.
                vertices[i] = root.InverseTransformPoint( go.transform.TransformPoint( vertices[i] ) );
                colors32[i] = c;
            }

            // GetOuterUV gives xMin, yMin, xMax, yMax of the sprite's texture rectangle, which are
            // assigned to match the corner order above.
            Vector4 uvs = UnityEngine.Sprites.DataUtility.GetOuterUV( s );
            uv[0].x = uvs.x;
            uv[0].y = uvs.y;
            uv[1].x = uvs.z;
            uv[1].y = uvs.y;
            uv[2].x = uvs.x;
            uv[2].y = uvs.w;
            uv[3].x = uvs.z;
            uv[3].y = uvs.w;

            // Every sprite MeshInfo references this same static array of six indices forming two
            // triangles, so writing into it changes all of them.
            indices = spriteIndices;
            // The bounds stay in the sprite's own space, unlike the vertices.
            bounds = s.bounds;
            gameObject = go;
            sortList = sr.sortingLayerID;
            sortOrder = sr.sortingOrder;
            sortZ = root.InverseTransformPoint(go.transform.TransformPoint( Vector3.zero )).z;
        }

        MeshInfo( Transform root, GameObject go, Mesh m, Renderer r, Vector2 UV, bool replaceUV ) {
            vertexCount = m.vertexCount;
            vertices = new Vector3[vertexCount];
            for ( int i = 0; i < vertexCount; i++ ) {
                vertices[i] = root.InverseTransformPoint( go.transform.TransformPoint( m.vertices[i] ) );
            }

            colors32 = m.colors32;
            if ( colors32 == null && m.colors != null ) {
                colors32 = new Color32[m.colors.Length];
                for ( int i = 0; i < m.colors.Length; i++ ) {
                    colors32[i] = m.colors[i];
                }	
            }

            uv = m.uv;
            // Missing or short UVs, or replaceUV, fill every vertex with the single given UV; a
            // 24-vertex mesh without UVs gets 24 copies of it.
            if ( uv == null || uv.Length < vertexCount || replaceUV ) {
                uv = new Vector2[vertexCount];
                for ( int i = 0; i < vertexCount; i++ ) {
                    uv[i] = UV;
                }
            }

            // Only submesh 0 is read.
            indices = m.GetIndices( 0 );
            bounds = m.bounds;
            gameObject = go;
            sortList = r.sortingLayerID;
            sortOrder = r.sortingOrder;
            sortZ = root.InverseTransformPoint( go.transform.TransformPoint( Vector3.zero ) ).z;
        }

        /// <summary>
        /// Returns null for a tightly packed sprite or a MeshFilter with no shared mesh, so callers
        /// must skip null results.
        /// </summary>
        public static MeshInfo Create( Transform root, GameObject go, Renderer r, Vector2 UV, bool replaceUV ) {
            
            SpriteRenderer sr = r as SpriteRenderer;
            if ( sr != null ) {
                Sprite s = sr.sprite;
                // Only unpacked or rectangle-packed sprites pass, since the quad samples only the
                // outer UV rectangle.
                if ( s.packed && s.packingMode != UnityEngine.SpritePackingMode.Rectangle ) {
                    Debug.LogError( "Unable to combine sprite " + go.name );
                    return null;
                }
                return new MeshInfo( root, go, sr );
            }
            
            MeshFilter mf = r.gameObject.GetComponent<MeshFilter>();
            Mesh m = mf.sharedMesh;

            if ( m != null ) {
                return new MeshInfo( root, go, m, r, UV, replaceUV );
            }
            
            return null;
        }
    }

    private static int[] spriteIndices = new int[] { 0, 1, 2, 2, 1, 3 };

    static MaterialPropertyBlock materialPropertyBlock;
    public bool setMeshesAsStatic;

    public string path;
    public GameObject[] targets;
    public Transform localOrigin;

    public Texture unTextured;
    public Material matUnTextured;
    public Sprite unTexturedSprite;
    public Vector2 unTexturedUV;
    public int numMeshes;

    public List<ShaderReplace> replacementShaders = new List<ShaderReplace>();
    [System.NonSerialized]
    public MeshFilter[] renderers;

    private List<MatInfo> materials = new List<MatInfo>();

    /// <summary>
    /// Returns the live list, not a copy, so changes made through it change the component's state.
    /// </summary>
    [ExposeProperty]
    public List<MatInfo> Materials {
        get {
            return materials;
        }
    }
}
