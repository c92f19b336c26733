// Stand-in for UnityEngine.Texture2D (Unity engine): an image of a given size (no pixels are kept unless asked).
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			widthValue = width;
			heightValue = height;
		}

		Texture2D()
		{
		}
	}
}
