// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target of a given size (holder only).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			widthValue = width;
			heightValue = height;
			this.depth = depth;
		}

		RenderTexture()
		{
		}

		public void Release()
		{
		}
	}
}
