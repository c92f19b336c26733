// Stand-in for RageSpline (RageSpline vector-shape plug-in): holds the fill colour; builds no mesh.
using UnityEngine;

public class RageSpline : MonoBehaviour
{
	public Color fillColor1 = Color.white;

	public void RefreshMesh()
	{
	}

	public void RefreshMeshInEditor(bool forceRefresh, bool triangulation, bool precalcNormals)
	{
	}
}
