// Stand-in for UnityEngine.GameObject (Unity engine): a node with components, a Transform, activation, tags and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformValue;
		internal bool activeSelfValue = true;
		internal bool dontDestroyOnLoad;
		// Registered with Resources (a prefab): not part of the scene, never sent messages.
		internal bool isAsset;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		// Passing typeof(RectTransform) gives the object a RectTransform, as Unity does for UI objects.
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool rectTransform)
		{
			nameValue = name;
			transformValue = rectTransform ? new RectTransform() : new Transform();
			transformValue.go = this;
			components.Add(transformValue);
			EngineLoop.objects.Add(this);
			EngineLoop.components.Add(transformValue);
		}

		public Transform transform
		{
			get { return transformValue; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformValue; t != null; t = t.parentValue)
				{
					if (!t.go.activeSelfValue)
						return false;
				}
				return true;
			}
		}

		// Live: in the scene, active in the hierarchy and not destroyed, so it gets messages.
		internal bool live
		{
			get { return !destroyed && !isAsset && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value || destroyed)
				return;
			bool wasLive = live;
			activeSelfValue = value;
			bool isLive = live;
			if (!wasLive && isLive)
				Activate();
			else if (wasLive && !isLive)
				Deactivate();
		}

		// Awake (first time) and OnEnable on every component, then on the active children.
		internal void Activate()
		{
			foreach (Component c in components.ToArray())
			{
				if (!live)
					return;
				if (!c.destroyed)
					c.BecameActive();
			}
			foreach (Transform child in transformValue.children.ToArray())
			{
				if (child.go.activeSelfValue && child.go.live)
					child.go.Activate();
			}
		}

		// OnDisable on the enabled components, coroutines stopped, then the active children.
		internal void Deactivate()
		{
			foreach (Component c in components.ToArray())
			{
				if (!c.destroyed)
					c.BecameInactive();
			}
			foreach (Transform child in transformValue.children.ToArray())
			{
				if (child.go.activeSelfValue)
					child.go.Deactivate();
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			// Unity swaps the Transform for a RectTransform when one is added.
			if (componentType == typeof(RectTransform))
			{
				if (!(transformValue is RectTransform))
					transformValue.ReplaceWith(new RectTransform());
				return transformValue;
			}
			if (componentType == typeof(Transform))
				return transformValue;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (t != null && !t.IsAbstract && GetComponent(t) == null)
						AddComponent(t);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(c);
			if (live)
				c.BecameActive();
			return c;
		}

		internal void AttachComponent(Component c)
		{
			c.go = this;
			components.Add(c);
			EngineLoop.components.Add(c);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T)
					found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		// Depth first, this object first; inactive objects are skipped unless asked for.
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transformValue.children)
				child.go.CollectInChildren(found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			T[] all = GetComponentsInParent<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			for (Transform t = transformValue; t != null; t = t.parentValue)
			{
				if (includeInactive || t.go.activeInHierarchy)
					found.AddRange(t.go.GetComponents<T>());
			}
			return found.ToArray();
		}

		// Active scene objects only; "A/B" follows a path of active children.
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineLoop.objects.ToArray())
			{
				if (go.destroyed || go.isAsset || go.nameValue != parts[0] || !go.activeInHierarchy)
					continue;
				if (fromRoot && go.transformValue.parentValue != null)
					continue;
				Transform t = go.transformValue;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					Transform next = null;
					foreach (Transform child in t.children)
					{
						if (child.go.nameValue == parts[i] && child.go.activeSelfValue)
						{
							next = child;
							break;
						}
					}
					t = next;
				}
				if (t != null)
					return t.go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException for an undefined, empty or null tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineLoop.objects)
			{
				if (!go.destroyed && !go.isAsset && go.tag == tag && go.activeInHierarchy)
					found.Add(go);
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = Messages.Send(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver && live)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = Broadcast(methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver && live)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Broadcast(string methodName, object parameter)
		{
			bool received = Messages.Send(this, methodName, parameter);
			foreach (Transform child in transformValue.children.ToArray())
				received |= child.go.Broadcast(methodName, parameter);
			return received;
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = transformValue; t != null; t = t.parentValue)
				received |= Messages.Send(t.go, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver && live)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}
	}
}
