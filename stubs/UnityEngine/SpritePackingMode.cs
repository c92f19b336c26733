// Stand-in for UnityEngine.SpritePackingMode (Unity engine): how a sprite was packed into its atlas.
namespace UnityEngine
{
	public enum SpritePackingMode
	{
		Tight = 0,
		Rectangle = 1,
	}
}
