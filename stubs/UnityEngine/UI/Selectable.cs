// Stand-in for UnityEngine.UI.Selectable (Unity UI): a control that can be interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;

		public virtual bool IsInteractable()
		{
			return interactable;
		}
	}
}
