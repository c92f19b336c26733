/*
 * Cancels the parent's local rotation each frame, so this object takes its grandparent's
 * orientation; it needs a parent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EKDontRoll : MonoBehaviour
{
	private void LateUpdate()
	{
		base.transform.localRotation = Quaternion.Inverse(base.transform.parent.localRotation);
	}
}
