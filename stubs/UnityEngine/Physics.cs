// Stand-in for UnityEngine.Physics (Unity engine): 3D casts; nothing is simulated, so they hit nothing.
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}
}
