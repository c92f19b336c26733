// Stand-in for UnityEngine.Sprite (Unity engine): an area of a texture with a pivot; bounds in units from pixels per unit.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Rect textureRect;
		// In pixels from the rect's bottom-left, as in Unity.
		public Vector2 pivot;
		public float pixelsPerUnit = 100f;
		public bool packed;
		public SpritePackingMode packingMode;

		public Bounds bounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit;
				Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
				return new Bounds(center, size);
			}
		}

		// The pivot is given as a fraction of the rect.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.textureRect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.pixelsPerUnit = pixelsPerUnit;
			s.name = texture ? texture.name : "";
			return s;
		}
	}
}
