// Stand-in for UnityEngine.RaycastHit (Unity engine): what a 3D raycast hit and where.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
	}
}
