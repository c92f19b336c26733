/*
 * Slides a suspension part along this transform's local y to stay level with a followed point, and
 * plays the front suspension sound while compressed. Start records the rest distance from the part
 * to a point 0.5 units along this transform's up.
 */
using Fabric;
using UnityEngine;

public class EKSlideSuspension : MonoBehaviour
{
	private const float suspensionLength = 0.5f;

	public Transform follow;

	public Transform position;

	private Vector3 curPosition;

	private float normDist;

	private void Start()
	{
		curPosition = position.localPosition;
		Vector3 referencePoint = base.transform.position + base.transform.up * suspensionLength;
		normDist = (position.position - referencePoint).magnitude;
	}

	private void LateUpdate()
	{
		// Only y follows; x and z keep their Start values, and LateUpdate reads follow after every
		// Update of the frame.
		curPosition.y = base.transform.InverseTransformPoint(follow.transform.position).y;
		position.localPosition = curPosition;
		if (normDist != 0f)
		{
			Vector3 referencePoint = base.transform.position + base.transform.up * suspensionLength;
			float ratio = (position.position - referencePoint).magnitude / normDist;
			// Sound plays only below 80% of rest length; intensity 1 - (ratio - 0.2) / 0.6 runs
			// from 0 at 0.8 to 1 at 0.2.
			if (ratio < 0.8f)
			{
				EventManager.Instance.SetParameter("FrontSuspension", "Intensity", 1f - (ratio - 0.2f) / 0.6f, base.gameObject);
				EventManager.Instance.PostEvent("FrontSuspension", EventAction.PlaySound, null, base.gameObject);
			}
		}
	}
}
