// Stand-in for TMPro.TMP_LineInfo (TextMeshPro): which characters make up one line.
namespace TMPro
{
	public struct TMP_LineInfo
	{
		public int firstCharacterIndex;
		public int lastCharacterIndex;
		public float lineLength;
	}
}
