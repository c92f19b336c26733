// Stand-in for UnityEngine.Material (Unity engine): a shader and the property values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		// Names and values side by side (lists, so a copied material gets its own).
		List<string> propertyNames = new List<string>();
		List<object> propertyValues = new List<object>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			propertyNames = new List<string>(source.propertyNames);
			propertyValues = new List<object>(source.propertyValues);
		}

		Material()
		{
		}

		object Get(string property)
		{
			int i = propertyNames.IndexOf(property);
			return i >= 0 ? propertyValues[i] : null;
		}

		void Set(string property, object value)
		{
			int i = propertyNames.IndexOf(property);
			if (i >= 0)
			{
				propertyValues[i] = value;
				return;
			}
			propertyNames.Add(property);
			propertyValues.Add(value);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { object v = Get("_MainTex_ST.offset"); return v != null ? (Vector2)v : Vector2.zero; }
			set { Set("_MainTex_ST.offset", value); }
		}

		public Vector2 mainTextureScale
		{
			get { object v = Get("_MainTex_ST.scale"); return v != null ? (Vector2)v : Vector2.one; }
			set { Set("_MainTex_ST.scale", value); }
		}

		// Set properties, plus the colour and main texture every shader here is taken to have.
		public bool HasProperty(string propertyName)
		{
			return propertyNames.Contains(propertyName) || propertyName == "_Color" || propertyName == "_MainTex";
		}

		public Color GetColor(string propertyName)
		{
			object v = Get(propertyName);
			// A colour never set reads as white in this stub, whatever the shader, unlike Unity,
			// which gives the default value the shader declares for that property.
			return v != null ? (Color)v : Color.white;
		}

		public void SetColor(string propertyName, Color color)
		{
			Set(propertyName, color);
		}

		public void SetColor(int nameID, Color color)
		{
			Set(Shader.IDToProperty(nameID), color);
		}

		public void SetFloat(string propertyName, float value)
		{
			Set(propertyName, value);
		}

		public Texture GetTexture(string propertyName)
		{
			return Get(propertyName) as Texture;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			Set(propertyName, texture);
		}
	}
}
