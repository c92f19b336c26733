// Stand-in for UnityEngine.TextAsset (Unity engine): a text file asset; the start builds it from a string.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; private set; }

		public byte[] bytes
		{
			get { return Encoding.UTF8.GetBytes(text ?? ""); }
		}

		public TextAsset(string text)
		{
			this.text = text;
		}

		public TextAsset() : this("")
		{
		}
	}
}
