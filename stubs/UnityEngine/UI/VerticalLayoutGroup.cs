// Stand-in for UnityEngine.UI.VerticalLayoutGroup (Unity UI): lays children out in a column (holder only).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class VerticalLayoutGroup : UIBehaviour
	{
		public float spacing;
	}
}
