// Stand-in for UnityEngine.UI.Mask (Unity UI): clips children to a graphic (holder only).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Mask : UIBehaviour
	{
	}
}
