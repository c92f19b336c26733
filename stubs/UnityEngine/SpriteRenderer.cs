// Stand-in for UnityEngine.SpriteRenderer (Unity engine): a sprite, its tint and flips (holder only).
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;

		internal override bool LocalBounds(out Bounds local)
		{
			local = sprite ? sprite.bounds : default(Bounds);
			return sprite;
		}
	}
}
