/*
 * A scenery layer that scrolls past at speedMS metres a second: its children move against that
 * speed, and with a wrapWidth they wrap round, so the layer never runs out. FEBikeInfo adds the
 * shown bike's speed to each layer's referenceSpeed (its speed as authored) to make the bike seem
 * to ride.
 */
using System;
using UnityEngine;

public class ParallaxClouds : MonoBehaviour
{
	public Vector3 speedMS;
	/// <summary>
	/// The width the children repeat over; 0 lets them drift without wrapping.
	/// </summary>
	public float wrapWidth;
	[NonSerialized] public Vector3 referenceSpeed;

	void Update()
	{
		Vector3 step = speedMS * Time.deltaTime;
		float half = wrapWidth * 0.5f;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			Vector3 pos = child.localPosition - step;
			if (wrapWidth > 0f)
			{
				if (pos.x < -half)
				{
					pos.x += wrapWidth;
				}
				else if (pos.x > half)
				{
					pos.x -= wrapWidth;
				}
			}
			child.localPosition = pos;
		}
	}
}
