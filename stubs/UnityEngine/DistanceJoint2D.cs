// Stand-in for UnityEngine.DistanceJoint2D (Unity engine): a distance joint holder.
namespace UnityEngine
{
	public class DistanceJoint2D : AnchoredJoint2D
	{
		public float distance = 1f;
	}
}
