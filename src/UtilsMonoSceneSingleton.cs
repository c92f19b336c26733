/*
 * Base for components placed once in a scene (managers, screens, dialogs). Instance returns that
 * one; it never creates one. Screens and dialogs spend most of their life inactive, so the lookup
 * also finds inactive objects: a hidden dialog must be reachable to be shown.
 */
using UnityEngine;

public abstract class UtilsMonoSceneSingleton<T> : MonoBehaviour where T : UtilsMonoSceneSingleton<T>
{
	/// <summary>
	/// Compared with Unity's null, so a destroyed instance is looked up again.
	/// </summary>
	static T instance;

	public static T Instance
	{
		get
		{
			T found = Find();
			if (found == null)
			{
				Debug.LogError(typeof(T).Name + " is not in the scene");
			}
			return found;
		}
	}

	/// <summary>
	/// Lets optional managers be checked without the error Instance logs.
	/// </summary>
	public static bool Exists()
	{
		return Find() != null;
	}

	static T Find()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<T>();
		}
		if (instance == null)
		{
			// Inactive objects are only reachable this way. A subclass that declares its own Awake
			// hides the one below, so this is also how those are found the first time.
			T[] all = Resources.FindObjectsOfTypeAll<T>();
			if (all.Length > 0)
			{
				instance = all[0];
			}
		}
		return instance;
	}

	/// <summary>
	/// Called once per instance, from Awake; subclasses set themselves up here.
	/// </summary>
	public virtual void Init()
	{
	}

	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = (T)this;
		}
		Init();
	}
}
