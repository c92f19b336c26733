/*
 * Points a rear suspension part from a followed point toward lookAt, stretching its y by current
 * distance over Start distance and playing the rear suspension sound below 0.8 of that length.
 */
using Fabric;
using UnityEngine;

public class EKSquashSuspension : MonoBehaviour
{
	public Transform lookAt;

	public float normDist;

	public Transform follow;

	public Vector3 up;

	public bool scaleGraphic = true;

	private void Start()
	{
		// Rest length is measured from this object, while Update measures from follow.
		normDist = (lookAt.position - base.transform.position).magnitude;
	}

	private void Update()
	{
		Vector3 toLookAt = lookAt.position - follow.position;
		Debug.DrawLine(lookAt.position, follow.position);
		float distance = toLookAt.magnitude;
		float angle = Mathf.Atan2(toLookAt.y, toLookAt.x) * 57.29578f;
		base.transform.rotation = Quaternion.Euler(0f, 0f, angle - 90f);
		if (scaleGraphic)
		{
			float ratio = distance / normDist;
			base.transform.localScale = new Vector3(1f, ratio, 1f);
			if (ratio < 0.8f)
			{
				EventManager.Instance.SetParameter("RearSuspension", "Intensity", 1f - (ratio - 0.2f) / 0.6f, base.gameObject);
				EventManager.Instance.PostEvent("RearSuspension", EventAction.PlaySound, null, base.gameObject);
			}
		}
		// Moved onto follow last, after rotation and scale are set.
		base.transform.position = follow.position;
	}
}
