/*
 * Put on the root of a prefab that must exist once (the game and GUI cameras). Each copy registers
 * under its name, without Unity's "(Clone)" suffix; a copy brought in later under a name already
 * taken gives way to the first, so reloading a scene that holds the prefab does not duplicate it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UtilsPrefabSingleton : MonoBehaviour
{
	public static Dictionary<string, UtilsPrefabSingleton> instances = new Dictionary<string, UtilsPrefabSingleton>();

	/// <summary>
	/// Null while no live copy of that prefab exists.
	/// </summary>
	public static UtilsPrefabSingleton GetInstance(string name)
	{
		UtilsPrefabSingleton found;
		if (instances.TryGetValue(name, out found) && found != null)
		{
			return found;
		}
		return null;
	}

	void Awake()
	{
		string key = name.Replace("(Clone)", "").Trim();
		if (GetInstance(key) != null)
		{
			Destroy(gameObject);
			return;
		}
		instances[key] = this;
		DontDestroyOnLoad(gameObject);
	}
}
