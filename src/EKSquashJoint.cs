/*
 * Lays a graphic along a DistanceJoint2D: each frame it places the graphic at the joint's anchor,
 * turns its local up toward the connected point and stretches its y by the current length over the
 * length measured at Start.
 */
using Fabric;
using UnityEngine;

public class EKSquashJoint : MonoBehaviour
{
	public DistanceJoint2D joint;

	public float normDist;

	public Vector3 up;

	public Vector3 defaultScale;

	public bool scaleGraphic = true;

	private void GetPositions(out Vector2 connectedPoint, out Vector2 anchorPoint)
	{
		if (joint.connectedBody != null)
		{
			// connectedAnchor is in the connected body's space when there is one, otherwise
			// already in world space.
			connectedPoint = joint.connectedBody.transform.TransformPoint(joint.connectedAnchor);
		}
		else
		{
			connectedPoint = joint.connectedAnchor;
		}
		anchorPoint = joint.transform.TransformPoint(joint.anchor);
	}

	private void Start()
	{
		Vector2 connectedPoint;
		Vector2 anchorPoint;
		GetPositions(out connectedPoint, out anchorPoint);
		normDist = (connectedPoint - anchorPoint).magnitude;
		defaultScale = base.transform.localScale;
	}

	private void Update()
	{
		Vector2 connectedPoint;
		Vector2 anchorPoint;
		GetPositions(out connectedPoint, out anchorPoint);
		Vector3 span = connectedPoint - anchorPoint;
		Debug.DrawLine(connectedPoint, anchorPoint);
		float length = span.magnitude;
		float angle = Mathf.Atan2(span.y, span.x) * 57.29578f;
		// Atan2 measures from the x axis, so subtracting 90 aligns local up; e.g. span (0, 2)
		// gives 90 - 90 = 0 and, with rest length 1, a y scale of 2.
		base.transform.rotation = Quaternion.Euler(0f, 0f, angle - 90f);
		if (scaleGraphic)
		{
			base.transform.localScale = new Vector3(1f, length / normDist, 1f);
		}
		Vector3 position = base.transform.position;
		position.x = anchorPoint.x;
		position.y = anchorPoint.y;
		base.transform.position = position;
	}
}
