// Stand-in for UnityEngine.BoxCollider (Unity engine): a 3D box, in the object's local space, that Physics.Raycast hits.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
}
