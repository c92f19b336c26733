// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (Unity UI): lays children out in a row (holder only).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : UIBehaviour
	{
	}
}
