// Stand-in for UnityEngine.CanvasGroup (Unity engine): group alpha and input settings for a UI subtree (holder only).
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
