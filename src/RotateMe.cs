/*
 * Rotates its transform each frame by deltaPerSecond degrees, scaled by frame time so speed does
 * not depend on frame rate.
 */
using UnityEngine;

public class RotateMe : MonoBehaviour
{
	[SerializeField]
	private Vector3 deltaPerSecond;


	void Update ()
	{
		transform.Rotate(deltaPerSecond*Time.deltaTime);
		
	}
}
