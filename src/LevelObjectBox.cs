/*
 * Offsets a hand-set box by this object's world position, ignoring rotation and scale.
 */
using UnityEngine;

public class LevelObjectBox : MonoBehaviour
{
	public Bounds localBounds;

	public Bounds Bounds
	{
		get
		{
			Bounds bounds = localBounds;
			bounds.center += transform.TransformPoint(Vector3.zero);
			return bounds;
		}
	}
}
