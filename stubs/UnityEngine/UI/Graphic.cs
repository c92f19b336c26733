// Stand-in for UnityEngine.UI.Graphic (Unity UI): a drawn UI element's colour (holder only).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}
}
