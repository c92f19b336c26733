using Fabric;
using UnityEngine;

/// <summary>
/// Points the graphic from follow toward lookAt and scales it by distance, playing a rear
/// suspension sound when compressed.
/// </summary>
public class EKSquashSuspension : MonoBehaviour
{
	public Transform lookAt;

	public float normDist;

	public Transform follow;

	public Vector3 up;

	public bool scaleGraphic = true;

	private void Start()
	{
		// Rest length is measured from this transform, while Update measures from follow.
		normDist = (lookAt.position - base.transform.position).magnitude;
	}

	private void Update()
	{
		Vector3 vector = lookAt.position - follow.position;
		Debug.DrawLine(lookAt.position, follow.position);
		float magnitude = vector.magnitude;
		float z = Mathf.Atan2(vector.y, vector.x) * 57.29578f;
		base.transform.rotation = Quaternion.Euler(0f, 0f, z - 90f);
		if (scaleGraphic)
		{
			float num = magnitude / normDist;
			base.transform.localScale = new Vector3(1f, num, 1f);
			// Same curve as the front: ratio 0.8 gives intensity 0 and 0.2 gives 1.
			if (num < 0.8f)
			{
				EventManager.Instance.SetParameter("RearSuspension", "Intensity", 1f - (num - 0.2f) / 0.6f, base.gameObject);
				EventManager.Instance.PostEvent("RearSuspension", EventAction.PlaySound, null, base.gameObject);
			}
		}
		base.transform.position = follow.position;
	}
}
