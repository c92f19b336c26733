// Stand-in for UnityEngine.TextMesh (Unity engine): 3D text (holder only).
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}
}
