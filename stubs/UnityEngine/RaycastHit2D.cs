// Stand-in for UnityEngine.RaycastHit2D (Unity engine): what a 2D raycast hit and where.
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
	}
}
