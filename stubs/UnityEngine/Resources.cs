// Stand-in for UnityEngine.Resources (Unity engine): assets the host registers by path; a registered GameObject becomes a prefab.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// A GameObject registered here (and every child later parented under it) leaves the scene: no messages,
		// not found by Find/FindObjectOfType; Instantiate makes live copies. Register it before adding components
		// so no Awake runs on the prefab itself.
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
			GameObject go = asset as GameObject;
			if ((object)go != null)
				EngineLoop.MarkAsset(go, true);
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// A component type finds that component on a registered GameObject, as in Unity.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (path == null || !assets.TryGetValue(path, out asset) || !asset)
				return null;
			if (systemTypeInstance.IsInstanceOfType(asset))
				return asset;
			GameObject go = asset as GameObject;
			if ((object)go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return go.GetComponent(systemTypeInstance);
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return new ResourceRequest(Load(path));
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest(Load(path, typeof(T)));
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		// Scene objects active or not, prefabs and other registered assets.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in EngineLoop.FindObjects(typeof(T), true))
				found.Add((T)o);
			foreach (Object o in assets.Values)
			{
				if (o is T && !(o is GameObject) && o && !found.Contains((T)o))
					found.Add((T)o);
			}
			return found.ToArray();
		}

		internal static bool Holds(Object obj)
		{
			return (object)obj != null && assets.ContainsValue(obj);
		}

		internal static void Clear()
		{
			assets.Clear();
		}
	}
}
