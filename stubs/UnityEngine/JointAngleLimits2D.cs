// Stand-in for UnityEngine.JointAngleLimits2D (Unity engine): a hinge's angle range.
namespace UnityEngine
{
	public struct JointAngleLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}
}
