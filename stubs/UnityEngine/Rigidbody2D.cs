// Stand-in for UnityEngine.Rigidbody2D (Unity engine): a 2D body that keeps what is set; forces change its velocity, Physics2D.Simulate moves it.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		Vector2 velocityValue;
		float angularVelocityValue;
		float rotationValue;
		bool sleeping;

		public float mass = 1f;
		public float inertia = 1f;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool simulated = true;
		public Vector2 centerOfMass;
		public RigidbodyConstraints2D constraints;
		public RigidbodyInterpolation2D interpolation;

		public Vector2 velocity
		{
			get { return velocityValue; }
			set { velocityValue = value; sleeping = false; }
		}

		// Degrees per second, as in Unity.
		public float angularVelocity
		{
			get { return angularVelocityValue; }
			set { angularVelocityValue = value; sleeping = false; }
		}

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		// Unwrapped degrees, as in Unity; follows the transform when code turns that directly.
		public float rotation
		{
			get
			{
				float d = Mathf.DeltaAngle(rotationValue, transform.eulerAngles.z);
				if (Mathf.Abs(d) > 0.0001f)
					rotationValue += d;
				return rotationValue;
			}
			set
			{
				rotationValue = value;
				Vector3 e = transform.eulerAngles;
				transform.rotation = Quaternion.Euler(e.x, e.y, value);
			}
		}

		public Vector2 worldCenterOfMass
		{
			get { return transform.TransformPoint(centerOfMass); }
		}

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			float m = mass > 0f ? mass : 1f;
			velocity += mode == ForceMode2D.Impulse ? force / m : force / m * Time.fixedDeltaTime;
		}

		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			float i = inertia > 0f ? inertia : 1f;
			float change = torque / i * Mathf.Rad2Deg;
			angularVelocity += mode == ForceMode2D.Impulse ? change : change * Time.fixedDeltaTime;
		}

		public Vector2 GetPointVelocity(Vector2 point)
		{
			Vector2 r = point - worldCenterOfMass;
			float w = angularVelocityValue * Mathf.Deg2Rad;
			return velocityValue + new Vector2(-w * r.y, w * r.x);
		}

		public void Sleep()
		{
			sleeping = true;
		}

		public void WakeUp()
		{
			sleeping = false;
		}

		// One step of the stand-in's motion: gravity, then velocity into position and rotation.
		internal void Step(float step)
		{
			if (isKinematic || !simulated || sleeping)
				return;
			velocityValue += Physics2D.gravity * gravityScale * step;
			position += velocityValue * step;
			if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && angularVelocityValue != 0f)
				rotation = rotation + angularVelocityValue * step;
		}
	}
}
