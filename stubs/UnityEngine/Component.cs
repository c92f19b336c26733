// Stand-in for UnityEngine.Component (Unity engine): something attached to a GameObject; forwards the GameObject's calls.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		// Lifecycle state the player loop keeps: Awake done, OnEnable sent (and not yet OnDisable), Start done.
		internal bool awoken;
		internal bool enableSent;
		internal bool started;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transformValue; }
		}

		/// <summary>
		/// Any string is stored here, and CompareTag only compares strings; Unity rejects a tag
		/// that is not defined in the project.
		/// </summary>
		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		internal virtual bool enabledFlag
		{
			get { return true; }
		}

		// The GameObject became active in the hierarchy (or this was added to an active one).
		internal void BecameActive()
		{
			if (!awoken)
			{
				awoken = true;
				Messages.Call(this, "Awake");
			}
			if (enabledFlag && !enableSent && !destroyed && go.live)
			{
				enableSent = true;
				Messages.Call(this, "OnEnable");
			}
		}

		internal void BecameInactive()
		{
			MonoBehaviour mb = this as MonoBehaviour;
			if ((object)mb != null)
				EngineLoop.StopCoroutines(mb, null);
			if (enableSent)
			{
				enableSent = false;
				Messages.Call(this, "OnDisable");
			}
		}

		public bool CompareTag(string tag)
		{
			return go.tag == tag;
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return go.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return go.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>()
		{
			return go.GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			return go.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			go.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			go.SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			go.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			go.BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.BroadcastMessage(methodName, parameter, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessageUpwards(methodName, value, options);
		}
	}
}
