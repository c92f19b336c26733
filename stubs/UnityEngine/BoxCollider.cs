// Stand-in for UnityEngine.BoxCollider (Unity engine): a 3D box shape holder.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
	}
}
