// Stand-in for UnityEngine.MaterialPropertyBlock (Unity engine): per-renderer property values (holder only).
using System.Collections.Generic;

namespace UnityEngine
{
	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void AddTexture(string name, Texture value)
		{
			values[name] = value;
		}
	}
}
