// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh a MeshRenderer draws.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		// Set once this filter has its own mesh; not a serialized value, so a copy of the filter makes its own.
		object meshInstanced;

		public Mesh sharedMesh;

		// A copy of the shared mesh made on first use (a new mesh when there is none), as in Unity.
		public Mesh mesh
		{
			get
			{
				if (meshInstanced == null || !sharedMesh)
				{
					sharedMesh = sharedMesh ? sharedMesh.Copy() : new Mesh();
					meshInstanced = Renderer.Marker;
				}
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				meshInstanced = Renderer.Marker;
			}
		}
	}
}
