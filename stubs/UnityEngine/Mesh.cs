// Stand-in for UnityEngine.Mesh (Unity engine): vertex, colour, uv and index arrays as set; bounds from the vertices on request.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verticesValue = new Vector3[0];
		Color[] colorsValue = new Color[0];
		List<int[]> subMeshes = new List<int[]> { new int[0] };

		/// <summary>
		/// These are plain fields, so the mesh keeps the caller's array itself; Unity's uv, uv2 and
		/// normals properties copy the array on get and set.
		/// </summary>
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		public Vector3[] vertices
		{
			get { return (Vector3[])verticesValue.Clone(); }
			set { verticesValue = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public int vertexCount
		{
			get { return verticesValue.Length; }
		}

		public Color[] colors
		{
			get { return (Color[])colorsValue.Clone(); }
			set { colorsValue = value != null ? (Color[])value.Clone() : new Color[0]; }
		}

		public Color32[] colors32
		{
			get
			{
				Color32[] c = new Color32[colorsValue.Length];
				for (int i = 0; i < c.Length; i++)
					c[i] = colorsValue[i];
				return c;
			}
			set
			{
				colorsValue = new Color[value != null ? value.Length : 0];
				for (int i = 0; i < colorsValue.Length; i++)
					colorsValue[i] = value[i];
			}
		}

		internal Mesh Copy()
		{
			Mesh copy = (Mesh)MemberwiseClone();
			copy.subMeshes = new List<int[]>(subMeshes);
			copy.name = name + " Instance";
			return copy;
		}

		public void Clear()
		{
			verticesValue = new Vector3[0];
			colorsValue = new Color[0];
			uv = new Vector2[0];
			uv2 = new Vector2[0];
			normals = new Vector3[0];
			subMeshes = new List<int[]> { new int[0] };
		}

		/// <summary>
		/// Bounds are left as they were, and a submesh index past the end grows the list; Unity by
		/// default recalculates bounds here and refuses an index at or past subMeshCount.
		/// </summary>
		public void SetTriangles(int[] triangles, int submesh)
		{
			while (subMeshes.Count <= submesh)
				subMeshes.Add(new int[0]);
			subMeshes[submesh] = (int[])triangles.Clone();
		}

		public int[] GetIndices(int submesh)
		{
			return submesh < subMeshes.Count ? (int[])subMeshes[submesh].Clone() : new int[0];
		}

		public void RecalculateBounds()
		{
			if (verticesValue.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(verticesValue[0], Vector3.zero);
			for (int i = 1; i < verticesValue.Length; i++)
				b.Encapsulate(verticesValue[i]);
			bounds = b;
		}

		// Each vertex gets the normalised sum of the normals of the triangles using it.
		public void RecalculateNormals()
		{
			normals = new Vector3[verticesValue.Length];
			foreach (int[] t in subMeshes)
			{
				for (int i = 0; i + 2 < t.Length; i += 3)
				{
					Vector3 n = Vector3.Cross(verticesValue[t[i + 1]] - verticesValue[t[i]], verticesValue[t[i + 2]] - verticesValue[t[i]]);
					normals[t[i]] += n;
					normals[t[i + 1]] += n;
					normals[t[i + 2]] += n;
				}
			}
			for (int i = 0; i < normals.Length; i++)
				normals[i] = normals[i].normalized;
		}
	}
}
