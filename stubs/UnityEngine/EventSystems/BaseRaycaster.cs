// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity UI): finds what a pointer is over (nothing here).
namespace UnityEngine.EventSystems
{
	public class BaseRaycaster : UIBehaviour
	{
		public virtual int sortOrderPriority
		{
			get { return int.MinValue; }
		}
	}
}
