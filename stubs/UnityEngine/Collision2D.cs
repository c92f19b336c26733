// Stand-in for UnityEngine.Collision2D (Unity engine): a contact report the host builds and sends with OnCollisionEnter2D/Stay2D/Exit2D.
namespace UnityEngine
{
	public class Collision2D
	{
		Rigidbody2D rigidbodyValue;
		Rigidbody2D otherRigidbodyValue;

		// The collider hit (the other object), and the receiver's own collider.
		public Collider2D collider { get; set; }
		public Collider2D otherCollider { get; set; }
		public Vector2 relativeVelocity { get; set; }
		public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
		public bool enabled { get; set; } = true;

		// The body of the collider hit, unless set.
		public Rigidbody2D rigidbody
		{
			get { return (object)rigidbodyValue != null ? rigidbodyValue : (collider ? collider.attachedRigidbody : null); }
			set { rigidbodyValue = value; }
		}

		public Rigidbody2D otherRigidbody
		{
			get { return (object)otherRigidbodyValue != null ? otherRigidbodyValue : (otherCollider ? otherCollider.attachedRigidbody : null); }
			set { otherRigidbodyValue = value; }
		}

		public GameObject gameObject
		{
			get { return collider ? collider.gameObject : null; }
		}

		public Transform transform
		{
			get { return collider ? collider.transform : null; }
		}

		public Collision2D()
		{
		}

		public Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity, params ContactPoint2D[] contacts)
		{
			this.collider = collider;
			this.otherCollider = otherCollider;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts ?? new ContactPoint2D[0];
		}
	}
}
