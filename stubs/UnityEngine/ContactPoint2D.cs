// Stand-in for UnityEngine.ContactPoint2D (Unity engine): one contact point the host fills in.
namespace UnityEngine
{
	public struct ContactPoint2D
	{
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public Collider2D collider { get; set; }
		public Collider2D otherCollider { get; set; }
		public Vector2 relativeVelocity { get; set; }

		public ContactPoint2D(Vector2 point, Vector2 normal)
		{
			this.point = point;
			this.normal = normal;
			collider = null;
			otherCollider = null;
			relativeVelocity = Vector2.zero;
		}
	}
}
