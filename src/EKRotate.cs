/*
 * Spins the transform per axis in unscaled time, capping each step at 1/30 s, and optionally wraps
 * angles into the range 0 to modulate.
 */
using UnityEngine;

public class EKRotate : MonoBehaviour
{
	public Vector3 speed;

	public float modulate;

	private Vector3 cur;

	private void Awake()
	{
		cur = base.transform.localEulerAngles;
	}

	private void Update()
	{
		float deltaTime = Time.unscaledDeltaTime;
		if (deltaTime > 1f / 30f)
		{
			deltaTime = 1f / 30f;
		}
		cur += speed * deltaTime;
		if (modulate != 0f)
		{
			for (int i = 0; i < 3; i++)
			{
				cur[i] %= modulate;
				// With modulate 360, -10 % 360 stays -10, then adding 360 gives 350.
				if (cur[i] < 0f)
				{
					cur[i] += modulate;
				}
			}
		}
		base.transform.localEulerAngles = cur;
	}
}
