// Stand-in for UnityEngine.BoxCollider2D (Unity engine): a box shape holder.
namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Vector2[] LocalCorners()
		{
			Vector2 h = size * 0.5f;
			return new Vector2[] { offset - h, offset + h, offset + new Vector2(h.x, -h.y), offset + new Vector2(-h.x, h.y) };
		}
	}
}
