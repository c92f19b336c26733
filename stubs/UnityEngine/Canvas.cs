// Stand-in for UnityEngine.Canvas (Unity engine): the root of a UI; holds the camera it draws with.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}
}
