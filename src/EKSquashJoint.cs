using Fabric;
using UnityEngine;

/// <summary>
/// Stretches and rotates a graphic along a DistanceJoint2D, from its anchor toward the connected
/// anchor.
/// </summary>
public class EKSquashJoint : MonoBehaviour
{
	public DistanceJoint2D joint;

	public float normDist;

	public Vector3 up;

	public Vector3 defaultScale;

	public bool scaleGraphic = true;

	private void GetPositions(out Vector2 p1, out Vector2 p2)
	{
		if (joint.connectedBody != null)
		{
			// Without a connected body, connectedAnchor is already a world point.
			p1 = joint.connectedBody.transform.TransformPoint(joint.connectedAnchor);
		}
		else
		{
			p1 = joint.connectedAnchor;
		}
		p2 = joint.transform.TransformPoint(joint.anchor);
	}

	private void Start()
	{
		Vector2 p;
		Vector2 p2;
		GetPositions(out p, out p2);
		normDist = (p - p2).magnitude;
		defaultScale = base.transform.localScale;
	}

	private void Update()
	{
		Vector2 p;
		Vector2 p2;
		GetPositions(out p, out p2);
		Vector3 vector = p - p2;
		Debug.DrawLine(p, p2);
		float magnitude = vector.magnitude;
		// Converts radians to degrees; subtracting 90 points the graphic's local up along the
		// joint.
		float z = Mathf.Atan2(vector.y, vector.x) * 57.29578f;
		base.transform.rotation = Quaternion.Euler(0f, 0f, z - 90f);
		if (scaleGraphic)
		{
			// Y scale is current length over the length at Start, so 1 means rest length.
			float num = magnitude / normDist;
			base.transform.localScale = new Vector3(1f, num, 1f);
		}
		Vector3 position = base.transform.position;
		position.x = p2.x;
		position.y = p2.y;
		base.transform.position = position;
	}
}
