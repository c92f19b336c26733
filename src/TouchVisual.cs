/*
 * A marker that shows where a finger is on screen, for the touch recorder (Renrivan.TouchTest).
 * Set with a touch places it under the finger at distance in front of the camera; Set with null
 * hides it.
 */
using UnityEngine;

public class TouchVisual : MonoBehaviour
{
	public float distance = 10f;

	public void Set(Renrivan.TouchRecorded touch, Camera cam)
	{
		if (touch == null || cam == null)
		{
			if (gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
			return;
		}
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		transform.position = cam.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, distance));
	}
}
