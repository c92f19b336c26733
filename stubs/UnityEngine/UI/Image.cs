// Stand-in for UnityEngine.UI.Image (Unity UI): shows a sprite (holder only).
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}
}
