// Stand-in for UnityEngine.Sprites.DataUtility (Unity engine): a sprite's place in its texture as uv coordinates.
namespace UnityEngine.Sprites
{
	public static class DataUtility
	{
		// (xMin, yMin, xMax, yMax) of the sprite's texture rect over the texture size; the whole texture without one.
		public static Vector4 GetOuterUV(Sprite sprite)
		{
			Texture2D t = sprite ? sprite.texture : null;
			if (!t || t.width <= 0 || t.height <= 0)
				return new Vector4(0f, 0f, 1f, 1f);
			Rect r = sprite.textureRect;
			return new Vector4(r.xMin / t.width, r.yMin / t.height, r.xMax / t.width, r.yMax / t.height);
		}
	}
}
