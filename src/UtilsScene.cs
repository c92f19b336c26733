/*
 * Sits on the root object of each loaded scene. A scene counts as loaded, under its root's name,
 * once this component has woken; code that needs other scenes asks to be called back when they are
 * all there. This class never loads anything itself. Scenes brought in as prefab copies carry
 * Unity's "(Clone)" suffix, which is dropped so callers can ask by the scene's own name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UtilsScene : MonoBehaviour
{
	class Waiting
	{
		public string[] names;
		public Action<object> callback;
		public object userData;
	}

	static Dictionary<string, UtilsScene> loaded = new Dictionary<string, UtilsScene>();
	static List<Waiting> waiting = new List<Waiting>();

	string sceneName;

	/// <summary>
	/// True when the scene root is switched off, by SetActive or by a parent.
	/// </summary>
	public bool IsRecursiveyDisabled
	{
		get { return !gameObject.activeInHierarchy; }
	}

	/// <summary>
	/// Names are matched exactly, case included. A scene whose root was destroyed is no longer
	/// loaded.
	/// </summary>
	public static bool IsSceneLoaded(string name)
	{
		UtilsScene scene;
		return loaded.TryGetValue(name, out scene) && scene != null;
	}

	/// <summary>
	/// The root of a loaded scene, inactive or not; null when not loaded.
	/// </summary>
	internal static GameObject FindLoaded(string name)
	{
		UtilsScene scene;
		if (loaded.TryGetValue(name, out scene) && scene != null)
		{
			return scene.gameObject;
		}
		return null;
	}

	public static void CallWhenLoaded(string name, Action<object> callback)
	{
		CallWhenLoaded(new string[] { name }, callback, null);
	}

	/// <summary>
	/// Calls back at once when every named scene is already loaded, otherwise as soon as the last
	/// of them wakes.
	/// </summary>
	public static void CallWhenLoaded(string[] names, Action<object> callback, object userData)
	{
		Waiting w = new Waiting();
		w.names = names;
		w.callback = callback;
		w.userData = userData;

		if (AllLoaded(names))
		{
			Call(w);
		}
		else
		{
			waiting.Add(w);
		}
	}

	/// <summary>
	/// Shows or hides the whole scene; it stays loaded either way.
	/// </summary>
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	void Awake()
	{
		sceneName = name.Replace("(Clone)", "").Trim();
		loaded[sceneName] = this;

		// Callbacks may load or wait for more scenes, so the list is walked from a copy and each
		// entry is removed before it is called.
		foreach (Waiting w in waiting.ToArray())
		{
			if (waiting.Contains(w) && AllLoaded(w.names))
			{
				waiting.Remove(w);
				Call(w);
			}
		}
	}

	void OnDestroy()
	{
		UtilsScene scene;
		if (sceneName != null && loaded.TryGetValue(sceneName, out scene) && scene == this)
		{
			loaded.Remove(sceneName);
		}
	}

	static bool AllLoaded(string[] names)
	{
		foreach (string n in names)
		{
			if (!IsSceneLoaded(n))
			{
				return false;
			}
		}
		return true;
	}

	static void Call(Waiting w)
	{
		// A component destroyed while it waited is not called back, as its scene went away with
		// it.
		UnityEngine.Object owner = w.callback.Target as UnityEngine.Object;
		if (!ReferenceEquals(owner, null) && owner == null)
		{
			return;
		}
		w.callback(w.userData);
	}
}
