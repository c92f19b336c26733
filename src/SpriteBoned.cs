using UnityEngine;

/// <summary>
/// Builds a 10 by 10 subdivided quad centred on this object from a texture or sprite, and runs in
/// the editor as well.
/// </summary>
[ExecuteInEditMode]
public class SpriteBoned : MonoBehaviour
{
    const int widthSubdivisions = 10;
    const int heightSubdivisions = 10;

    public Material            meshMaterial;

    public float               meshWidth;
    public float               meshHeight;

    public Texture2D           texture;

    public Color               matColour;

    Mesh                       mesh;
    MeshRenderer               meshRenderer;

    int[]                      indices;
    Color32[]                  colors32;
    Vector3[]                  vertices;
    Vector2[]                  uvs;
    Vector2[]                  distanceFromCenter;
	MaterialPropertyBlock	   properties;
	public Sprite              sprite;
	
    void OnEnable()
    {
        CreateMesh();
    }

    void CreateMesh()
    {
        if (mesh == null)
        {
            mesh = new Mesh();
            mesh.name = name;
        }
        // Get the filter on the gameobject
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();

        // If no filter exists, add one.
        if (!meshFilter)
        {
            gameObject.AddComponent<MeshFilter>();

            // And update the reference to the mesh filter.
            meshFilter = gameObject.GetComponent<MeshFilter>();
        }

        meshFilter.mesh = mesh;

        // Get the renderer on the gameobject
        meshRenderer = gameObject.GetComponent<MeshRenderer>();

        // If no renderer exists, add one.
        if (meshRenderer == null)
        {
            gameObject.AddComponent<MeshRenderer>();

            // And update the reference to the mesh renderer.
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
        }

        // Set the material to the mesh material
        meshRenderer.material = meshMaterial;

        // Set the material colour and texture only if they are valid
        if (texture != null){
            meshRenderer.material.SetTexture("_MainTex", texture);
        }
		
		if(sprite != null)
		{
			// The sprite texture goes through a property block so the shared material is left
			// unchanged; it takes priority over the texture set above.
			properties = new MaterialPropertyBlock();
			properties.AddTexture("_MainTex",sprite.texture);
			meshRenderer.SetPropertyBlock(properties);
		}

        // Update the mesh as all our variables are setup
        UpdateMesh();
    }

	void UpdateMesh()
    {
        // Work out the subdivisions
        float subWidth = meshWidth / widthSubdivisions;
        float subHeight = meshHeight / heightSubdivisions;

        // Work out the adjusted dimentions to account for the subidivisions.

        float adjustedWidth = subWidth * widthSubdivisions;
        float adjustedHeight = subHeight * heightSubdivisions;

        // Work out how many vertices and indices we need.
        int arraysize = (widthSubdivisions + 1) * (heightSubdivisions + 1);
        int indicesCount = widthSubdivisions * heightSubdivisions * 6;

        // Get the half width and height, precalculated to 
        // save recalculating each time.
        float halfWidth = adjustedWidth / 2;
        float halfHeight = adjustedHeight / 2;

        // Set up the center point.
        Vector3 center = Vector3.zero;

        // If the arrays are empty (first time setup)
        if (vertices == null)
        {
            // Create the base vertices/ colors / uvs.
            vertices = new Vector3[arraysize];
            colors32 = new Color32[arraysize];
            uvs = new Vector2[arraysize];
            distanceFromCenter = new Vector2[arraysize];

            // Vertices
            for (int y = 0; y < heightSubdivisions + 1; y++)
            {
                for (int x = 0; x < widthSubdivisions + 1; x++)
                {
                    float xValue = x * subWidth;
                    float yValue = y * subHeight;

                    int index = x + y * (widthSubdivisions + 1);
					// Rows are laid out from the top edge downward, and V is flipped so that row 0
					// samples the top of the texture.
					vertices[index] = new Vector3(xValue - halfWidth, halfHeight - yValue, 0);
                    colors32[index] = Color.white;
					uvs[index] = new Vector2(xValue / adjustedWidth, 1-yValue / adjustedHeight);
                    // The second component uses z, which is always 0 here, so it is always 0.
                    distanceFromCenter[index] = new Vector2(Mathf.Abs((vertices[index].x - center.x) / halfWidth), Mathf.Abs((vertices[index].z - center.z) / halfHeight));
                }
            }
        }

        // If the indices array is not available make it
        if (indices == null)
        {
            int index = 0;

            indices = new int[indicesCount];

            for (int x2 = 0; x2 < widthSubdivisions; x2++)
            {
                for (int y2 = 0; y2 < heightSubdivisions; y2++)
                {
                    // Two triangles per cell, with top-left, top-right, bottom-right, then
                    // bottom-right, bottom-left, top-left, all in the same winding order.
                    indices[index] = ((y2 * (widthSubdivisions + 1)) + x2);
                    indices[index + 1] = ((y2 * (widthSubdivisions + 1)) + x2 + 1);
                    indices[index + 2] = (((y2 + 1) * (widthSubdivisions + 1)) + x2 + 1);
                    indices[index + 3] = (((y2 + 1) * (widthSubdivisions + 1)) + x2 + 1);
                    indices[index + 4] = (((y2 + 1) * (widthSubdivisions + 1)) + x2);
                    indices[index + 5] = ((y2 * (widthSubdivisions + 1)) + x2);

                    index += 6;
                }
            }
        }

        // Clear the mesh ready for restuffing
        mesh.Clear();

        // Applying changes to the mesh.
        mesh.vertices = vertices;
        mesh.colors32 = colors32;
        mesh.uv = uvs;
        mesh.SetTriangles(indices, 0);
        mesh.RecalculateBounds();
    }
}
