/*
 * Turns the transform about local z at degreesPerSec in scaled game time.
 */
using UnityEngine;

public class EKRotationAnim : MonoBehaviour
{
	public float degreesPerSec = 1f;

	private void Update()
	{
		base.transform.localEulerAngles = new Vector3(base.transform.localEulerAngles.x, base.transform.localEulerAngles.y, base.transform.localEulerAngles.z + Time.deltaTime * degreesPerSec);
	}
}
