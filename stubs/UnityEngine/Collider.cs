// Stand-in for UnityEngine.Collider (Unity engine): a 3D shape holder; nothing is detected.
namespace UnityEngine
{
	public class Collider : Behaviour
	{
	}
}
