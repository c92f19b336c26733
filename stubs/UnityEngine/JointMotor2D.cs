// Stand-in for UnityEngine.JointMotor2D (Unity engine): a joint motor's speed (degrees per second) and torque.
namespace UnityEngine
{
	public struct JointMotor2D
	{
		public float motorSpeed { get; set; }
		public float maxMotorTorque { get; set; }
	}
}
