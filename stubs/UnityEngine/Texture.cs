// Stand-in for UnityEngine.Texture (Unity engine): size and sampling settings (holder only).
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int widthValue;
		internal int heightValue;

		public float mipMapBias;

		public int width
		{
			get { return widthValue; }
			set { widthValue = value; }
		}

		public int height
		{
			get { return heightValue; }
			set { heightValue = value; }
		}
	}
}
