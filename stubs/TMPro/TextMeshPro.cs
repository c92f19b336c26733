// Stand-in for TMPro.TextMeshPro (TextMeshPro): world-space text drawn by a mesh renderer.
namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
		internal override float LineHeight
		{
			get { return fontSize * 0.1f; }
		}
	}
}
