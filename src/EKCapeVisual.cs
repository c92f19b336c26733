using System;
using UnityEngine;

/// <summary>
/// Converts the cape physics points into angle and length pairs for a TDQBones chain, easing toward
/// them over time.
/// </summary>
[ExecuteInEditMode]
public class EKCapeVisual : MonoBehaviour
{
	public float initialMinAngle;

	public float initialMaxAngle;

	public float minAngle;

	public float maxAngle;

	public float maxAngleChangeSpeed = 1f;

	public float maxDistChangeSpeed = 0.1f;

	public float initialsnapAngleRatio = 0.5f;

	public float maxDist = 0.1f;

	public float minDist = 0.01f;

	public float initialOffset = 0.5f;

	public EKCape cape;

	public float[] angles = new float[8];

	public float[] distance = new float[8];

	public float[] curangles = new float[8];

	public float[] curdistances = new float[8];

	private TDQBones bones;

	private void LateUpdate()
	{
		UpdateCape(immediate: false);
	}

	public void UpdateCape(bool immediate)
	{
		if (cape == null)
		{
			return;
		}
		// Looked up here as well: a rider made under a hidden parent (a new outfit on the garage's
		// bikes, the tutorial's copy) is laid out by this before it has ever been enabled.
		bones = GetComponent<TDQBones>();
		Vector2 vector4 = Vector2.one;
		EKCapePoint[] array = cape.points;
		// Buffers are resized to the point count; at least two points are needed or the averaging
		// below divides by zero.
		if (array.Length != angles.Length)
		{
			angles = new float[array.Length];
			distance = new float[array.Length];
			curangles = new float[array.Length];
			curdistances = new float[array.Length];
		}
		Vector3 vector2 = base.transform.position;
		Vector3 up = base.transform.TransformDirection(new Vector3(0f, 1f, 0f));
		float totalAngle = Angle(new Vector2(0f, 1f), up);
		Debug.DrawLine(vector2, vector2 + up);
		Vector3 result = Vector3.zero;
		// Averages every point except the first to get the cape's overall direction from this
		// transform.
		for (int i = 1; i < array.Length; i++)
		{
			result += array[i].transform.position;
		}
		result.x /= array.Length - 1;
		result.y /= array.Length - 1;
		Vector2 normalized = result - vector2;
		normalized.Normalize();
		// Shifts the chain root back by initialOffset of maxDist along that direction and puts the
		// first joint ahead of it.
		result = vector2 + (Vector3)(normalized * maxDist * (1f - initialOffset));
		vector2 -= (Vector3)(normalized * maxDist * initialOffset);
		Vector2 vector3 = vector2;
		bones.root = base.transform.InverseTransformPoint(vector3);
		Debug.DrawLine(result + new Vector3(0.5f, 0.5f, 0f), result - new Vector3(0.5f, 0.5f, 0f), Color.green);
		Debug.DrawLine(result + new Vector3(-0.5f, 0.5f, 0f), result + new Vector3(0.5f, -0.5f, 0f), Color.green);
		Debug.DrawLine(vector2 + new Vector3(0.5f, 0.5f, 0f), vector2 - new Vector3(0.5f, 0.5f, 0f), Color.red);
		Debug.DrawLine(vector2 + new Vector3(-0.5f, 0.5f, 0f), vector2 + new Vector3(0.5f, -0.5f, 0f), Color.red);
		float num3 = Angle(up, result - vector2);
		// Out-of-range first angles snap to whichever bound is nearer around the circle, weighted
		// by initialsnapAngleRatio; at 0.5 it is plain nearest.
		if (num3 < initialMinAngle)
		{
			float num = num3 + 360f - initialMaxAngle;
			if (num * (1f - initialsnapAngleRatio) < (initialMinAngle - num3) * initialsnapAngleRatio)
			{
				num3 = initialMaxAngle;
			}
			else
			{
				num3 = initialMinAngle;
			}
		}
		else if (num3 > initialMaxAngle)
		{
			float num2 = initialMinAngle - (num3 - 360f);
			if (initialsnapAngleRatio * num2 < (num3 - initialMaxAngle) * (1f - initialsnapAngleRatio))
			{
				num3 = initialMinAngle;
			}
			else
			{
				num3 = initialMaxAngle;
			}
		}
		angles[0] = num3;
		int j;
		for (j = 1; j < array.Length - 1; j++)
		{
			// The first segment starts at the computed joint, not at point 1's own position.
			Vector3 a = (j == 1) ? result : array[j].transform.position;
			Vector2 v2 = a - vector2;
			vector2 = a;
			vector4 = array[j + 1].transform.position - a;
			// Each angle is relative to the previous segment and clamped to minAngle..maxAngle.
			float num4 = RangeAngle(Angle(v2, vector4));
			float num5 = RangeDist(v2.magnitude);
			angles[j] = num4;
			distance[j - 1] = num5;
		}
		// Last segment length comes from the final pair of points.
		float num6 = RangeDist(vector4.magnitude);
		distance[j - 1] = num6;
		for (j = 0; j < array.Length; j++)
		{
			if (immediate)
			{
				curangles[j] = angles[j];
				curdistances[j] = distance[j];
			}
			else
			{
				// Angles ease at maxAngleChangeSpeed degrees per second; immediate mode jumps
				// straight to the targets.
				curangles[j] = Mathf.MoveTowardsAngle(curangles[j], angles[j], maxAngleChangeSpeed * Time.deltaTime);
				curdistances[j] = Mathf.MoveTowardsAngle(curdistances[j], distance[j], maxDistChangeSpeed * Time.deltaTime);
			}
			// Angles accumulate, so each segment's direction is the sum of all earlier ones.
			totalAngle += curangles[j];
			float f = totalAngle * (float)Math.PI / 180f;
			Vector2 v3 = default(Vector2);
			v3.x = Mathf.Sin(f) * curdistances[j];
			v3.y = Mathf.Cos(f) * curdistances[j];
			Vector2 vector5 = vector3 + v3;
			Debug.DrawLine(vector3, vector5);
			vector3 = vector5;
		}
		bones.angles = curangles;
		bones.distances = curdistances;
		bones.Refresh();
	}

	public float RangeAngle(float a)
	{
		if (a < minAngle)
		{
			a = minAngle;
		}
		else if (a > maxAngle)
		{
			a = maxAngle;
		}
		return a;
	}

	public float RangeDist(float d)
	{
		if (d < minDist)
		{
			d = minDist;
		}
		else if (d > maxDist)
		{
			d = maxDist;
		}
		return d;
	}

	/// <summary>
	/// Signed angle in degrees, positive for clockwise turns from a to b.
	/// </summary>
	public float Angle(Vector2 a, Vector2 b)
	{
		float num = Vector2.Angle(a, b);
		float num2 = Mathf.Sign(a.x * b.y - a.y * b.x);
		return 0f - num2 * num;
	}

	public void OnEnable()
	{
		bones = GetComponent<TDQBones>();
	}
}
