// Stand-in for UnityEngine.CircleCollider2D (Unity engine): a circle shape holder.
namespace UnityEngine
{
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Vector2[] LocalCorners()
		{
			return new Vector2[] { offset - Vector2.one * radius, offset + Vector2.one * radius, offset + new Vector2(radius, -radius), offset + new Vector2(-radius, radius) };
		}
	}
}
