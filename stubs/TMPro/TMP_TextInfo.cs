// Stand-in for TMPro.TMP_TextInfo (TextMeshPro): the laid-out characters and lines of a text.
namespace TMPro
{
	public class TMP_TextInfo
	{
		public int characterCount;
		public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
		public int lineCount;
		public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
	}
}
