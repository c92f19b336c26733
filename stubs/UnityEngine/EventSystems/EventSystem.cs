// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): which UI object is selected; the first enabled one is current.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		public bool sendNavigationEvents = true;
		public GameObject currentSelectedGameObject { get; private set; }

		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => !s);
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}

		void OnEnable()
		{
			systems.Add(this);
		}

		void OnDisable()
		{
			systems.Remove(this);
		}
	}
}
