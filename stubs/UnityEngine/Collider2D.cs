// Stand-in for UnityEngine.Collider2D (Unity engine): a 2D shape holder; contacts are delivered by the host, nothing is detected.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;

		public Rigidbody2D attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody2D>(); }
		}

		// World box of the shape; the base is a point at the offset.
		public Bounds bounds
		{
			get
			{
				Vector2[] corners = LocalCorners();
				Bounds b = new Bounds(transform.TransformPoint(corners[0]), Vector3.zero);
				for (int i = 1; i < corners.Length; i++)
					b.Encapsulate(transform.TransformPoint(corners[i]));
				return b;
			}
		}

		internal virtual Vector2[] LocalCorners()
		{
			return new Vector2[] { offset };
		}

		public bool IsTouchingLayers(int layerMask = -1)
		{
			return false;
		}
	}
}
