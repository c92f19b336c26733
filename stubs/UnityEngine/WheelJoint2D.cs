// Stand-in for UnityEngine.WheelJoint2D (Unity engine): a wheel joint holder; the translation is read from the anchors.
namespace UnityEngine
{
	public class WheelJoint2D : AnchoredJoint2D
	{
		public bool useMotor;
		public JointMotor2D motor;
		public JointSuspension2D suspension = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2f, angle = 90f };

		// Distance between the anchors along the suspension axis (an angle in this body's space).
		public float jointTranslation
		{
			get
			{
				float a = suspension.angle * Mathf.Deg2Rad;
				Vector2 axis = transform.rotation * new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f);
				return Vector2.Dot(WorldConnectedAnchor - WorldAnchor, axis);
			}
		}
	}
}
