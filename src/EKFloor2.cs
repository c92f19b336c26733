/*
 * Builds a mesh between each pair of neighbouring columns. A column is a base point plus a
 * direction, and each section distance is scaled so that it becomes a Z offset along that
 * direction. The sections of both columns are merged in order of distance, and each step adds one
 * triangle. Colours come from the first column's sections, and the current edge is duplicated at
 * each of its sections so the colour changes sharply. Before building, columns can copy distances,
 * and optionally colours, from another column. OnEnable finds or adds the mesh components and
 * calls UpdateMesh.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class EKFloor2 : MonoBehaviour
{
    [Serializable]
    public class Column
    {
        public Vector3 pos;
        public Vector3 direction = Vector3.forward;
        /// <summary>
        /// This is the index of the source column; a negative value, an out-of-range value or the
        /// column's own index means no copying.
        /// </summary>
        public int copyColumn;
        public bool copyColors;

        public Section[] sections;
    }

    [Serializable]
    public class Section
    {
        public float distance;
        public Color32 color;
    }

    public Column[] columns;
    /// <summary>
    /// When set, the index array is filled from its end backwards, which reverses each triangle's
    /// vertex order.
    /// </summary>
    public bool reversePolyOrder = false;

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
        if( mesh == null )
            return;

        // At least two columns are needed, each with at least two sections; otherwise the existing
        // mesh is left unchanged.
        if( columns == null || columns.Length < 2 )
        {
            return;
        }

        for( int i = 0; i < columns.Length; i++ )
        {
            if( columns[ i ].sections == null || columns[ i ].sections.Length < 2 )
                return;
        }

        // copy
        for( int c = 0; c < columns.Length; c++ )
        {
            Column col = columns[ c ];
            // Copying happens before the counts below are taken, so the sizes match the copied
            // sections.
            if( col.copyColumn >= 0 && col.copyColumn < columns.Length && col.copyColumn != c )
            {
                Column col2 = columns[ col.copyColumn ];

                int count = col2.sections.Length;
                if( col.sections == null || col.sections.Length != count )
                {
                    // Recreated sections start with an all-zero Color32, so they stay transparent
                    // black unless copyColors fills them or they are edited.
                    col.sections = new Section[ count ];
                    for( int i = 0; i < count; i++ )
                    {
                        col.sections[ i ] = new Section();
                    }
                }

                for( int i = 0; i < count; i++ )
                {
                    if( col.copyColors )
                    {
                        col.sections[ i ].color = col2.sections[ i ].color;
                    }
                    col.sections[ i ].distance = col2.sections[ i ].distance;
                }
            }
        }

        int numVertices = 0;
        int numTris = 0;

        for( int i = 0; i < columns.Length - 1; i++ )
        {
            int count0 = Mathf.Max( 2, columns[ i ].sections.Length );
            int count1 = Mathf.Max( 2, columns[ i+1 ].sections.Length );
            // Each step of the merge adds one triangle, so a pair gives (count0-1)+(count1-1)
            // triangles. Tracing count0=3 (distances 0,5,10) with count1=2 (distances 0,8) gives 2
            // start vertices, 3 step vertices and 2 duplicates, which is 7 vertices and 3
            // triangles.
            numVertices += count0 + count1 + 2 * ( count0 - 2 ); // first line + second line + between
            if( columns[ i ].sections[ columns[ i ].sections.Length - 1 ].distance < columns[ i + 1 ].sections[ columns[ i+1 ].sections.Length - 1 ].distance )
            {
                numVertices += 2;
            }
            numTris += count0 + count1 - 2;
        }

        if( vertices == null || vertices.Length != numVertices )
        {
            vertices = new Vector3[ numVertices ];
            colors32 = new Color32[ numVertices ];
        }

        if( indices == null || indices.Length != ( numTris * 3 ) )
        {
            indices = new int[ numTris * 3 ];
        }

        int vi = 0;
        // Bounds start as a zero-size box at the first column's first point and then grow to
        // enclose every later vertex.
        bounds.center = columns[ 0 ].pos + columns[ 0 ].sections[ 0 ].distance * columns[ 0 ].direction * ( columns[ 0 ].direction.z == 0 ? 0.0f : 1.0f / columns[ 0 ].direction.z );
        bounds.size = Vector3.zero;

        // create the mesh
        int dir = 1;
        int ind = 0;
        // ind then steps downward, so the first triangle written lands at the end of the array.
        if( reversePolyOrder )
        {
            dir = -1;
            ind = indices.Length - 1;
        }

        for( int i = 0; i < columns.Length - 1; i++ )
        {
            Column col0 = columns[ i ];
            Column col1 = columns[ i + 1 ];
            int sec0 = 0;
            int sec1 = 0;
            // Colour is taken only from column 0's sections; column 1's colours are not read here.
            Color32 color = col0.sections[ sec0 ].color;
            // Scaling by 1/direction.z makes the Z offset equal the distance; for example,
            // direction (1,0,2) with distance 10 gives offset (5,0,10). A direction with zero Z
            // gives scale 0, so every section collapses onto pos.
            float scale0 = col0.direction.z == 0 ? 0.0f : 1.0f / col0.direction.z;
            float scale1 = col1.direction.z == 0 ? 0.0f : 1.0f / col1.direction.z;
            int i0 = vi;
            vertices[ vi ] = col0.pos + col0.sections[ sec0 ].distance * col0.direction * scale0;
            colors32[ vi++ ] = color;
            int i1 = vi;
            vertices[ vi ] = col1.pos + col1.sections[ sec1 ].distance * col1.direction * scale1;
            colors32[ vi++ ] = color;
            bounds.Encapsulate( vertices[ i1 ] );
            // Each step advances column 0 when its next distance is strictly smaller or column 1
            // has run out, and otherwise advances column 1. The new vertex forms a triangle with
            // the current edge (i0, i1).
            while( sec0 < col0.sections.Length - 1 || sec1 < col1.sections.Length - 1 )
            {
                bool push1 = false;
                if( sec0 < col0.sections.Length - 1 )
                {
                    if( sec1 < col1.sections.Length - 1 )
                    {
                        push1 = col0.sections[ sec0 + 1 ].distance < col1.sections[ sec1 + 1 ].distance;
                    }
                    else
                    {
                        push1 = true;
                    }
                }

                if( push1 )
                {
                    sec0++;
                    vertices[ vi ] = col0.pos + col0.sections[ sec0 ].distance * col0.direction * scale0;
                    bounds.Encapsulate( vertices[ vi ] );

                    indices[ ind ] = i0;
                    ind += dir;
                    indices[ ind ] = i1;
                    ind += dir;
                    indices[ ind ] = vi;
                    ind += dir;
                    i0 = vi;
                    colors32[ vi++ ] = color;

                    // If steps remain, the edge is duplicated in the colour of the section just
                    // reached. Because vertex colours interpolate across a triangle, shared
                    // vertices would blend the old and new colours instead.
                    if( sec0 < col0.sections.Length - 1 || sec1 < col1.sections.Length - 1 )
                    {
                        color = col0.sections[ sec0 ].color;

                        vertices[ vi ] = vertices[ i0 ];
                        i0 = vi;
                        colors32[ vi++ ] = color;
                        vertices[ vi ] = vertices[ i1 ];
                        i1 = vi;
                        colors32[ vi++ ] = color;
                    }
                }
                else
                {
                    // Column-1 steps keep the current colour and add no duplicate vertices.
                    sec1++;
                    vertices[ vi ] = col1.pos + col1.sections[ sec1 ].distance * col1.direction * scale1;
                    bounds.Encapsulate( vertices[ vi ] );

                    // Triangles from the second column use the same index order to keep the same
                    // winding as first-column triangles.
                    indices[ ind ] = i0;
                    ind += dir;
                    indices[ ind ] = i1;
                    ind += dir;
                    indices[ ind ] = vi;
                    ind += dir;
                    i1 = vi;
                    colors32[ vi++ ] = color;
                }
            }
        }

        // Clearing first keeps old triangles from referencing vertices that no longer exist.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.colors32 = colors32;
        mesh.SetTriangles( indices, 0 );
        meshRenderer.enabled = true;

        mesh.bounds = bounds;
    }
}
