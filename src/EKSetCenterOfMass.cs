/*
 * Moves the centre of mass of the nearest Rigidbody2D at or above this object to a marker's local
 * position, with an optional inertia override on enable. XOffset and YOffset shift the marker
 * relative to its Awake position and reapply the centre each time they are set.
 */
using UnityEngine;

public class EKSetCenterOfMass : MonoBehaviour
{
	public float XOffset
	{
		get
		{
			return position.localPosition.x - startPosition.x;
		}
		set
		{
			Vector3 localPosition = position.localPosition;
			localPosition.x = startPosition.x + value;
			position.localPosition = localPosition;
			// Read before and written back after, so moving the centre leaves the inertia
			// unchanged; e.g. start x 0.2 and XOffset 0.1 put marker and centre at x 0.3.
			float keptInertia = body.inertia;
			body.centerOfMass = localPosition;
			body.inertia = keptInertia;
		}
	}

	public float YOffset
	{
		get
		{
			return position.localPosition.y - startPosition.y;
		}
		set
		{
			Vector3 localPosition = position.localPosition;
			localPosition.y = startPosition.y + value;
			position.localPosition = localPosition;
			float keptInertia = body.inertia;
			body.centerOfMass = localPosition;
			body.inertia = keptInertia;
		}
	}

	public Transform position;

	public float inertia;

	private Rigidbody2D body;

	private Vector2 startPosition;

	private void Awake()
	{
		body = GetComponentInParent<Rigidbody2D>();
		if (position != null)
		{
			startPosition = position.localPosition;
		}
	}

	private void OnEnable()
	{
		if (position != null)
		{
			body = GetComponentInParent<Rigidbody2D>();
			if (body != null)
			{
				float keptInertia = body.inertia;
				body.centerOfMass = position.localPosition;
				body.inertia = keptInertia;
				// Zero keeps the existing inertia; any other value replaces it.
				if (this.inertia != 0f)
				{
					body.inertia = this.inertia;
				}
			}
		}
		else
		{
			// Without a marker, this object's own local position becomes the centre.
			float keptInertia = body.inertia;
			body.centerOfMass = base.transform.localPosition;
			body.inertia = keptInertia;
			if (inertia != 0f)
			{
				body.inertia = inertia;
			}
		}
	}
}
