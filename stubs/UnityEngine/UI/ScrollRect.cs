// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): a scroll view's content and position (holder only).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public float verticalNormalizedPosition;
	}
}
