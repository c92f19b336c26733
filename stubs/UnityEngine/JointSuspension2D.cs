// Stand-in for UnityEngine.JointSuspension2D (Unity engine): a wheel joint's spring.
namespace UnityEngine
{
	public struct JointSuspension2D
	{
		public float dampingRatio { get; set; }
		public float frequency { get; set; }
		public float angle { get; set; }
	}
}
