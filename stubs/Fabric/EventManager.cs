// Stand-in for Fabric.EventManager (Fabric audio middleware): plays nothing; logs every posted event that
// changes something as "Fabric: <action> <event> [<parameter>]" and remembers which events are playing on
// which object, the volumes, pitches and parameters set, and the mixer states set and not cleared. An event
// its configuration sets to loop (loops, which the start fills) plays until stopped; any other is a one-shot,
// and as nothing is heard it has no length: it is over once posted.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	public class EventManager : MonoBehaviour
	{
		private static EventManager instance;

		// Objects each event is playing on (null for events posted without an object).
		public readonly Dictionary<string, HashSet<GameObject>> activeEvents = new Dictionary<string, HashSet<GameObject>>();
		public readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
		public readonly Dictionary<string, float> pitches = new Dictionary<string, float>();
		// Keyed "event/parameter".
		public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		// Keyed "event/state", such as "DynamicMixer/MuteMusic".
		public readonly HashSet<string> states = new HashSet<string>();
		public readonly HashSet<string> loops = new HashSet<string>();

		// Made on first use and kept across scenes; a reset world makes a new one.
		public static EventManager Instance
		{
			get
			{
				if(instance == null || !instance)
				{
					GameObject holder = new GameObject("EventManager");
					DontDestroyOnLoad(holder);
					instance = holder.AddComponent<EventManager>();
				}
				return instance;
			}
		}

		public bool PostEvent(string eventName, EventAction eventAction, object parameter)
		{
			return PostEvent(eventName, eventAction, parameter, null);
		}

		public bool PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject)
		{
			HashSet<GameObject> playingOn;
			// Stopping what is not playing there changes nothing, so it is not logged.
			if(eventAction == EventAction.StopSound && !(activeEvents.TryGetValue(eventName, out playingOn) && playingOn.Contains(parentGameObject)))
			{
				return true;
			}
			Debug.Log("Fabric: " + eventAction + " " + eventName + (parameter != null ? " " + System.Convert.ToString(parameter, System.Globalization.CultureInfo.InvariantCulture) : ""));
			switch(eventAction)
			{
				case EventAction.PlaySound:
					if(!loops.Contains(eventName))
					{
						break;
					}
					if(!activeEvents.TryGetValue(eventName, out playingOn))
					{
						playingOn = new HashSet<GameObject>();
						activeEvents[eventName] = playingOn;
					}
					playingOn.Add(parentGameObject);
					break;
				case EventAction.StopSound:
					if(activeEvents.TryGetValue(eventName, out playingOn))
					{
						playingOn.Remove(parentGameObject);
					}
					break;
				case EventAction.SetVolume:
					volumes[eventName] = System.Convert.ToSingle(parameter);
					break;
				case EventAction.SetPitch:
					pitches[eventName] = System.Convert.ToSingle(parameter);
					break;
				case EventAction.SetState:
					states.Add(eventName + "/" + parameter);
					break;
				case EventAction.ClearState:
					states.Remove(eventName + "/" + parameter);
					break;
			}
			return true;
		}

		public void SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject)
		{
			parameters[eventName + "/" + parameterName] = value;
		}

		public bool IsEventActive(string eventName, GameObject parentGameObject)
		{
			HashSet<GameObject> playingOn;
			return activeEvents.TryGetValue(eventName, out playingOn) && playingOn.Contains(parentGameObject);
		}
	}
}
