/*
 * Base for managers that nobody places in a scene: the first use of Instance makes a GameObject
 * named after the type and adds the component, so static helpers can rely on it being there.
 */
using UnityEngine;

public abstract class UtilsMonoSingleton<T> : MonoBehaviour where T : UtilsMonoSingleton<T>
{
	/// <summary>
	/// Compared with Unity's null, so a destroyed instance counts as missing and is replaced on the
	/// next use.
	/// </summary>
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				// One may already exist, e.g. added by hand before its Awake set the reference.
				instance = FindObjectOfType<T>();
			}
			if (instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				// Created on demand from any scene, so it must outlive scene changes like the
				// static state that uses it.
				DontDestroyOnLoad(go);
				instance = go.AddComponent<T>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Called once per instance, from Awake; subclasses set themselves up here.
	/// </summary>
	public virtual void Init()
	{
	}

	/// <summary>
	/// Does nothing: calling it through Instance is how a caller makes sure the object exists, so
	/// its Update runs.
	/// </summary>
	public void EnsureInstanced()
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
