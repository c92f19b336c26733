// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): raycasts against a canvas's graphics (nothing is hit here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : BaseRaycaster
	{
	}
}
