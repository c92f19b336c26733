// Stand-in for UnityEngine.UI.LayoutElement (Unity UI): size wishes for a layout group (holder only).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public float minWidth = -1f;
	}
}
