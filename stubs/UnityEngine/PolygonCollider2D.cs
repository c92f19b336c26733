// Stand-in for UnityEngine.PolygonCollider2D (Unity engine): a polygon shape holder.
namespace UnityEngine
{
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		internal override Vector2[] LocalCorners()
		{
			if (points == null || points.Length == 0)
				return base.LocalCorners();
			Vector2[] corners = new Vector2[points.Length];
			for (int i = 0; i < points.Length; i++)
				corners[i] = points[i] + offset;
			return corners;
		}
	}
}
