/*
 * Keeps a transform scaled with this camera's orthographic size and placed at the camera's local
 * position plus offset, while keeping its own z. The update runs on awake, inspector edits,
 * animation changes and every LateUpdate.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EKConstantScale : MonoBehaviour
{
	public Transform constantScale;

	public float scale;

	public Vector3 offset;

	private Camera cam;

	private void Awake()
	{
		cam = GetComponent<Camera>();
		Apply();
	}

	private void OnValidate()
	{
		Apply();
	}

	private void OnDidApplyAnimationProperties()
	{
		Apply();
	}

	private void LateUpdate()
	{
		Apply();
	}

	private void Apply()
	{
		if (constantScale != null && cam != null)
		{
			// With scale 0.2 and orthographicSize 5, x and y scale become 1. The z scale is left
			// at zero.
			float scaleXY = scale * cam.orthographicSize;
			Vector3 newScale = Vector3.zero;
			newScale.x = scaleXY;
			newScale.y = scaleXY;
			// The camera's local position is written as the target's world position.
			Vector3 localPosition = cam.transform.localPosition;
			localPosition += offset;
			localPosition.z = constantScale.position.z;
			constantScale.position = localPosition;
			constantScale.localScale = newScale;
		}
	}
}
