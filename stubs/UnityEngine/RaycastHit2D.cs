// Stand-in for UnityEngine.RaycastHit2D (Unity engine): what a 2D raycast hit and where.
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Vector2 point { get; set; }
	}
}
