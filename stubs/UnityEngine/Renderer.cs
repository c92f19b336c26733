// Stand-in for UnityEngine.Renderer (Unity engine): what a renderer holds (enabled, material, sorting); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static readonly List<string> sortingLayers = new List<string> { "Default" };
		internal static readonly object Marker = new object();

		// Set once this renderer has its own material; not a serialized value, so a copy of the renderer makes its own.
		object materialInstanced;
		MaterialPropertyBlock propertyBlock;

		public bool enabled = true;
		public Material sharedMaterial;
		public int sortingLayerID;
		public int sortingOrder;

		// A copy of the shared material made on first use, as in Unity.
		public Material material
		{
			get
			{
				if (materialInstanced == null && sharedMaterial)
				{
					sharedMaterial = new Material(sharedMaterial);
					materialInstanced = Marker;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				materialInstanced = Marker;
			}
		}

		// Layer names get ids in the order first seen ("Default" is 0).
		public string sortingLayerName
		{
			get { return sortingLayerID >= 0 && sortingLayerID < sortingLayers.Count ? sortingLayers[sortingLayerID] : ""; }
			set
			{
				int id = sortingLayers.IndexOf(value ?? "");
				if (id < 0)
				{
					id = sortingLayers.Count;
					sortingLayers.Add(value ?? "");
				}
				sortingLayerID = id;
			}
		}

		// The world box of what is drawn; a point at the position unless the renderer knows its shape.
		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (!LocalBounds(out local))
					return new Bounds(transform.position, Vector3.zero);
				Vector3 min = local.min;
				Vector3 max = local.max;
				Bounds b = new Bounds(transform.TransformPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
				return b;
			}
		}

		internal virtual bool LocalBounds(out Bounds local)
		{
			local = default(Bounds);
			return false;
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			propertyBlock = properties;
		}
	}
}
