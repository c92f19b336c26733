// Stand-in for UnityEngine.HingeJoint2D (Unity engine): a hinge holder; the joint angle is read from the two bodies.
namespace UnityEngine
{
	public class HingeJoint2D : AnchoredJoint2D
	{
		public bool useMotor;
		public JointMotor2D motor;
		public bool useLimits;
		public JointAngleLimits2D limits;
		public float referenceAngle;

		public float jointAngle
		{
			get
			{
				float own = transform.eulerAngles.z;
				float other = connectedBody ? connectedBody.transform.eulerAngles.z : 0f;
				return Mathf.DeltaAngle(own, other) - referenceAngle;
			}
		}
	}
}
