// Stand-in for UnityEngine.Shader (Unity engine): a named shader; property names get ids, global values are remembered.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly List<string> propertyNames = new List<string>();
		static readonly Dictionary<string, Color> globalColors = new Dictionary<string, Color>();

		public static int PropertyToID(string name)
		{
			int id = propertyNames.IndexOf(name);
			if (id < 0)
			{
				id = propertyNames.Count;
				propertyNames.Add(name);
			}
			return id;
		}

		internal static string IDToProperty(int id)
		{
			return id >= 0 && id < propertyNames.Count ? propertyNames[id] : "";
		}

		public static void SetGlobalColor(int nameID, Color color)
		{
			globalColors[IDToProperty(nameID)] = color;
		}
	}
}
