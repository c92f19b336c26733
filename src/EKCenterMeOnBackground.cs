/*
 * Keeps this object horizontally centred on a text background. It subscribes to the background's
 * mesh-updated event while enabled. On each mesh update it moves x to the background's centre at a
 * sampled height, keeping y and z.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EKCenterMeOnBackground : MonoBehaviour
{
	public EKTextBackground background;

	public Transform samplePos;

	/// <summary>
	/// Remembered so OnDisable unsubscribes from the same instance it subscribed to, even if
	/// background is reassigned.
	/// </summary>
	private EKTextBackground registeredBackground;

	private void OnEnable()
	{
		if ((bool)background)
		{
			registeredBackground = background;
			registeredBackground.onMeshUpdated += Apply;
		}
	}

	private void OnDisable()
	{
		if ((bool)registeredBackground)
		{
			registeredBackground.onMeshUpdated -= Apply;
		}
	}

	private void Apply()
	{
		Vector3 position = base.transform.position;
		if (samplePos != null)
		{
			// The height comes from samplePos when set, otherwise from the background's own y.
			position.x = registeredBackground.GetHCenterAtY(samplePos.position.y);
		}
		else
		{
			position.x = registeredBackground.GetHCenterAtY(registeredBackground.transform.position.y);
		}
		base.transform.position = position;
	}
}
