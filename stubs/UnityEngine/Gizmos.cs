// Stand-in for UnityEngine.Gizmos (Unity engine): editor drawing; remembers colour and matrix, draws nothing.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
