// Stand-in for UnityEngine.UI.LayoutRebuilder (Unity UI): layout is not computed, so rebuild requests do nothing.
namespace UnityEngine.UI
{
	public static class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
		}
	}
}
