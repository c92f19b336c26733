// Part of the Unity engine stand-in (no Unity counterpart): the player loop the host and tests drive, one Step per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
			public bool cancelled;
		}

		const float Epsilon = 1e-5f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
		static bool inStep;
		static bool inEndOfFrame;

		public static int frameCount { get; private set; }

		// Every scene root, active or not (prefabs registered with Resources are not in the scene).
		public static IEnumerable<GameObject> rootObjects
		{
			get
			{
				List<GameObject> roots = new List<GameObject>();
				foreach (GameObject go in objects)
				{
					if (!go.destroyed && !go.isAsset && (object)go.transformValue.parentValue == null)
						roots.Add(go);
				}
				return roots;
			}
		}

		// One frame: async loads finish, Start, FixedUpdate (+ Physics2D.Simulate) as time allows, Update,
		// coroutines, Invokes, LateUpdate, OnWillRenderObject, end-of-frame coroutines, pending Destroys.
		public static void Step(float deltaTime = 1f / 60f)
		{
			frameCount++;
			inStep = true;
			try
			{
				// The frame length is whatever the caller passes, where Unity measures it from the
				// clock.
				Time.BeginFrame(deltaTime);
				Input.BeginFrame();
				CompleteOperations();
				RunStarts();
				while (Time.fixedDeltaTime > 0f && Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + Epsilon)
				{
					Time.fixedTimeValue += Time.fixedDeltaTime;
					Time.inFixedStep = true;
					SendToStarted("FixedUpdate");
					Physics2D.Simulate(Time.fixedDeltaTime);
					Time.inFixedStep = false;
				}
				SendToStarted("Update");
				RunCoroutines(false);
				RunInvokes();
				SendToStarted("LateUpdate");
				SendToStarted("OnWillRenderObject", true);
				inEndOfFrame = true;
				RunCoroutines(true);
				inEndOfFrame = false;
				// Pending Destroys run after the end-of-frame coroutines, so those coroutines
				// still see objects destroyed this frame. Unity destroys them before rendering,
				// which is before WaitForEndOfFrame resumes.
				RunPendingDestroys();
				Input.EndFrame();
			}
			finally
			{
				Time.inFixedStep = false;
				inEndOfFrame = false;
				inStep = false;
			}
		}

		// Drops every object without sending messages and clears time, input, Resources, scenes and PlayerPrefs.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			pendingOperations.Clear();
			frameCount = 0;
			Time.Reset();
			Input.Reset();
			Resources.Clear();
			SceneManager.Clear();
			PlayerPrefs.DeleteAll();
			Application.quitRequested = false;
		}

		// Sends a message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit...) to every active object.
		public static void Broadcast(string message, object arg = null)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.live)
					Messages.Send(go, message, arg);
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (Component c in components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if ((object)b == null || b.started || !b.awoken || b.destroyed || !b.enabledValue || !b.go.live)
						continue;
					b.started = true;
					any = true;
					Messages.Call(b, "Start");
				}
				if (!any)
					break;
			}
		}

		// With drawnOnly, only to objects that a camera draws: here every object with an enabled renderer,
		// seen once a frame.
		static void SendToStarted(string message, bool drawnOnly = false)
		{
			foreach (Component c in components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if ((object)b == null)
					continue;
				MethodInfo m = Messages.FindNoArgs(b.GetType(), message);
				if (m == null || !b.started || b.destroyed || !b.enabledValue || !b.go.live)
					continue;
				if (drawnOnly && !b.go.components.Exists(r => r is Renderer && ((Renderer)r).enabled))
					continue;
				Messages.Invoke(m, b, null);
			}
		}

		internal static Object[] FindObjects(Type type, bool includeInactiveAndAssets)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || (!includeInactiveAndAssets && (go.isAsset || !go.activeInHierarchy)))
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			return found.ToArray();
		}

		internal static int RootIndex(GameObject go)
		{
			int i = 0;
			foreach (GameObject root in rootObjects)
			{
				if (ReferenceEquals(root, go))
					return i;
				i++;
			}
			return -1;
		}

		internal static void MarkAsset(GameObject go, bool isAsset)
		{
			go.isAsset = isAsset;
			foreach (Transform child in go.transformValue.children)
				MarkAsset(child.go, isAsset);
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float due)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, due));
		}

		static void RunPendingDestroys()
		{
			foreach (KeyValuePair<Object, float> entry in pendingDestroys.ToArray())
			{
				if (entry.Value <= Time.time + Epsilon)
				{
					pendingDestroys.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
		}

		// OnDisable then OnDestroy (children too), then the object and its components count as null.
		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if ((object)go != null)
			{
				if (go.live)
					go.Deactivate();
				SendDestroy(go);
				if (go.destroyed)
					return;
				Transform parent = go.transformValue.parentValue;
				if ((object)parent != null)
					parent.children.Remove(go.transformValue);
				go.transformValue.parentValue = null;
				MarkDestroyed(go);
				objects.RemoveAll(o => o.destroyed);
				components.RemoveAll(o => o.destroyed);
			}
			else if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				if (c.enableSent)
				{
					c.enableSent = false;
					Messages.Call(c, "OnDisable");
				}
				if (c.awoken)
					Messages.Call(c, "OnDestroy");
				Forget(c);
				c.go.components.Remove(c);
				components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void SendDestroy(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.awoken && !c.destroyed)
				{
					c.awoken = false;
					Messages.Call(c, "OnDestroy");
				}
			}
			foreach (Transform child in go.transformValue.children.ToArray())
				SendDestroy(child.go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				Forget(c);
			foreach (Transform child in go.transformValue.children)
				MarkDestroyed(child.go);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				StopCoroutines(mb, null);
				CancelInvoke(mb, null);
			}
		}

		// ---- Async operations: finished at the start of the next frame ----

		internal static void Queue(AsyncOperation operation)
		{
			pendingOperations.Add(operation);
		}

		static void CompleteOperations()
		{
			AsyncOperation[] due = pendingOperations.ToArray();
			pendingOperations.Clear();
			foreach (AsyncOperation op in due)
				op.Complete();
		}

		// ---- Coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (!owner || !owner.go.live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		// Runs the routine (and the routines it yields) until the next wait.
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack[c.stack.Count - 1];
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (c.done)
					return;
				if (!more)
				{
					c.stack.RemoveAt(c.stack.Count - 1);
					if (c.stack.Count == 0)
						c.done = true;
					continue;
				}
				object wait = top.Current;
				IEnumerator nested = wait as IEnumerator;
				if (nested != null)
				{
					c.stack.Add(nested);
					continue;
				}
				c.waitFor = wait;
				c.yieldFrame = frameCount;
				c.yieldedAtEnd = inEndOfFrame || !inStep;
				WaitForSeconds seconds = wait as WaitForSeconds;
				if (seconds != null)
					c.resumeTime = Time.time + seconds.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object wait = c.waitFor;
			if (wait is WaitForEndOfFrame)
				return endOfFrame && (c.yieldFrame < frameCount || !c.yieldedAtEnd);
			if (endOfFrame || c.yieldFrame >= frameCount)
				return false;
			if (wait is WaitForSeconds)
				return Time.time + Epsilon >= c.resumeTime;
			if (wait is Coroutine)
				return ((Coroutine)wait).done;
			if (wait is AsyncOperation)
				return ((AsyncOperation)wait).isDone;
			// Any other yielded value, null included, resumes after Update on a later frame. In
			// Unity, WaitForFixedUpdate resumes after FixedUpdate instead.
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (!c.owner || !c.owner.go.live)
					c.done = true;
				else if (Ready(c, endOfFrame))
					Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutine(Coroutine c)
		{
			c.done = true;
		}

		// key: null for all of the owner's, an IEnumerator given to StartCoroutine, or a method name.
		internal static void StopCoroutines(MonoBehaviour owner, object key)
		{
			foreach (Coroutine c in coroutines)
			{
				if (ReferenceEquals(c.owner, owner) && (key == null || ReferenceEquals(key, c.routine) || (key is string && (string)key == c.methodName)))
					c.done = true;
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in invokes)
			{
				if (ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
					e.cancelled = true;
			}
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (InvokeEntry e in invokes)
			{
				if (!e.cancelled && ReferenceEquals(e.owner, owner) && (method == null || e.method == method))
					return true;
			}
			return false;
		}

		// Each entry fires at most once a frame; an Invoke keeps running while its object is inactive, as in Unity.
		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled)
					continue;
				if (!e.owner)
				{
					e.cancelled = true;
					continue;
				}
				if (Time.time + Epsilon < e.due)
					continue;
				if (e.repeat >= 0f)
					e.due += e.repeat;
				else
					e.cancelled = true;
				MethodInfo m = Messages.FindNoArgs(e.owner.GetType(), e.method);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				else
					Messages.Invoke(m, e.owner, null);
			}
			invokes.RemoveAll(e => e.cancelled);
		}
	}
}
