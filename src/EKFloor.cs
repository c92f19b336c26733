/*
 * Builds a flat coloured strip mesh in local XZ. Each section adds a quad ±halfWidth wide in X,
 * running from the previous section's local Z to its own transform's local Z, in that section's
 * colour. OnEnable finds or adds a MeshFilter and MeshRenderer, reuses or creates the mesh, then
 * builds it. Update rebuilds when any section transform's world Z differs from the value cached
 * during the last build.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class EKFloor : MonoBehaviour
{
    [Serializable]
    public class Section
    {
        public Transform transform;
        public Color32 color;

        /// <summary>
        /// Holds the world Z recorded at the last build. Because it is not serialized it starts at
        /// zero after loading, so Update rebuilds unless the transform sits at world Z zero.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public float cached;
    }

    public Section[] sections;
    public float halfWidth = 100;

    private Mesh mesh;
    private MeshRenderer meshRenderer;
    private int[] indices;
    private Color32[] colors32;

    private Vector3[] vertices;
    private Bounds bounds = new Bounds();

    private void OnEnable()
    {
        CreateMesh();
    }

    protected void CreateMesh()
    {
        MeshFilter filter = gameObject.GetComponent<MeshFilter>();

        if( !filter )
        {
            gameObject.AddComponent<MeshFilter>();
            filter = gameObject.GetComponent<MeshFilter>();
        }

        // An existing shared mesh is reused, so re-enabling does not create another one.
        if( filter.sharedMesh == null )
        {
            mesh = new Mesh();
            mesh.name = this.name;
            filter.mesh = mesh;
        }
        else
        {
            mesh = filter.sharedMesh;
        }

        meshRenderer = gameObject.GetComponent<MeshRenderer>();

        if( meshRenderer == null )
        {
            gameObject.AddComponent<MeshRenderer>();
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
        }

        UpdateMesh();
    }

    public void UpdateMesh()
    {
        if( sections == null || sections.Length < 1 )
        {
            return;
        }

        // Quads share no vertices, so each keeps a flat colour; for example, 3 sections give 12
        // vertices, 6 triangles and 18 indices.
        int numVertices = 4 * sections.Length;
        int numTris = 2 * sections.Length;

        // The arrays are reallocated only when the section count changes.
        if( vertices == null || vertices.Length != numVertices )
        {
            vertices = new Vector3[ numVertices ];
            colors32 = new Color32[ numVertices ];
        }

        if( indices == null || indices.Length != ( numTris * 3 ) )
        {
            indices = new int[ numTris * 3 ];
        }

        // The strip starts at local Z zero, at the floor object's own origin.
        float prevTrDistance = 0;
        int ind = 0;
        int vi = 0;
        for( int i = 0; i < sections.Length; ++i )
        {
            Section section = sections[ i ];
            float curTrDistance;
            if( section.transform != null )
            {
                section.cached = section.transform.position.z;
                // The cached value is world Z for change detection, while the geometry uses Z
                // relative to this object.
                curTrDistance = transform.InverseTransformPoint( section.transform.position ).z;
            }
            else
            {
                // A section without a transform gives a zero-length quad, because its start and
                // end Z are equal.
                curTrDistance = prevTrDistance;
            }

            Color32 color = section.color;

            vertices[ vi ] = new Vector3( -halfWidth, 0, prevTrDistance );
            colors32[ vi++ ] = color;
            vertices[ vi ] = new Vector3( halfWidth, 0, prevTrDistance );
            colors32[ vi++ ] = color;

            vertices[ vi ] = new Vector3( -halfWidth, 0, curTrDistance );
            colors32[ vi++ ] = color;
            vertices[ vi ] = new Vector3( halfWidth, 0, curTrDistance );
            colors32[ vi++ ] = color;

            // Vertex order is near-left, near-right, far-left, far-right; the triangles are
            // (near-left, far-left, near-right) and (far-left, far-right, near-right).
            indices[ ind++ ] = vi - 4;
            indices[ ind++ ] = vi - 2;
            indices[ ind++ ] = vi - 3;

            indices[ ind++ ] = vi - 2;
            indices[ ind++ ] = vi - 1;
            indices[ ind++ ] = vi - 3;

            prevTrDistance = curTrDistance;
        }

        // Clearing drops the old triangles first, so assigning arrays of a different length does
        // not leave indices pointing past the new vertices.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.colors32 = colors32;
        mesh.SetTriangles( indices, 0 );
        meshRenderer.enabled = true;
        // Bounds are set by hand to span ±halfWidth in X, zero height, and Z from 0 to the last
        // section; for example, a last Z of 40 gives centre Z 20 and extent 20.
        bounds.extents = new Vector3( halfWidth, 0f, prevTrDistance / 2f );
        bounds.center = new Vector3( 0f, 0f, prevTrDistance / 2f );
        mesh.bounds = bounds;
    }

    private void Update()
    {
        // Unlike UpdateMesh, this loop tolerates null section entries.
        if( sections != null )
        {
            for( int i = 0; i < sections.Length; ++i )
            {
                Section section = sections[ i ];
                if( section != null && section.transform != null )
                {
                    // Only Z is compared, so moving a section transform in X or Y does not trigger
                    // a rebuild. One rebuild covers all sections, hence the break.
                    if( section.cached != section.transform.position.z )
                    {
                        UpdateMesh();
                        break;
                    }
                }
            }
        }
    }
}
