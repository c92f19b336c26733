// Stand-in for TMPro.TMP_CharacterInfo (TextMeshPro): one character's place in the laid-out text (local units).
using UnityEngine;

namespace TMPro
{
	public struct TMP_CharacterInfo
	{
		public char character;
		public bool isVisible;
		public Vector3 bottomLeft;
		public Vector3 topLeft;
		public Vector3 topRight;
		public Vector3 bottomRight;
	}
}
