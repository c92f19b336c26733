/*
 * Small helpers that have no better home.
 */
using UnityEngine;

public static class Utils
{
	const string cloneSuffix = "(Clone)";

	/// <summary>
	/// Names an instantiated object after its prefab again. A copy of a copy carries the suffix
	/// twice, so every trailing "(Clone)" is removed.
	/// </summary>
	public static void StripCloneFromName(GameObject obj)
	{
		string name = obj.name;
		while (name.EndsWith(cloneSuffix))
		{
			name = name.Substring(0, name.Length - cloneSuffix.Length).TrimEnd();
		}
		obj.name = name;
	}
}
