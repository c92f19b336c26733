// Stand-in for UnityEngine.MeshRenderer (Unity engine): draws the MeshFilter's mesh (holder only).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
		internal override bool LocalBounds(out Bounds local)
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			local = default(Bounds);
			if (filter == null || !filter.sharedMesh)
				return false;
			local = filter.sharedMesh.bounds;
			return true;
		}
	}
}
