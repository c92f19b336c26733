/*
 * Turns the simulated cape points into a bone chain for the TDQBones component on this object. The
 * chain is a list of relative angles and segment lengths, each clamped to a range and eased toward
 * its target unless immediate is set. The values are handed over and Refresh is called. It runs
 * every LateUpdate, in edit mode as well. The working arrays resize themselves to the cape's point
 * count.
 */
using System;
using UnityEngine;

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
		Vector2 nextSegment = Vector2.one;
		EKCapePoint[] points = cape.points;
		// Resizing starts the eased values from zero again, so the next non-immediate update grows
		// the chain in from nothing.
		if (points.Length != angles.Length)
		{
			angles = new float[points.Length];
			distance = new float[points.Length];
			curangles = new float[points.Length];
			curdistances = new float[points.Length];
		}
		Vector3 prevPoint = base.transform.position;
		Vector3 up = base.transform.TransformDirection(new Vector3(0f, 1f, 0f));
		// totalAngle starts as this transform's roll from world up, so the accumulated heading
		// used for the debug chain is in world terms.
		float totalAngle = Angle(new Vector2(0f, 1f), up);
		Debug.DrawLine(prevPoint, prevPoint + up);
		Vector3 firstJoint = Vector3.zero;
		// The first joint's direction comes from the average of every point except point 0. This
		// needs at least two points so that the divisor is not zero.
		for (int i = 1; i < points.Length; i++)
		{
			firstJoint += points[i].transform.position;
		}
		firstJoint.x /= points.Length - 1;
		firstJoint.y /= points.Length - 1;
		Vector2 direction = firstJoint - prevPoint;
		direction.Normalize();
		// With maxDist 0.1 and initialOffset 0.5, the root moves 0.05 back along that direction
		// and the first joint sits 0.05 ahead. The first segment is therefore 0.1 long.
		firstJoint = prevPoint + (Vector3)(direction * maxDist * (1f - initialOffset));
		prevPoint -= (Vector3)(direction * maxDist * initialOffset);
		Vector2 bonePoint = prevPoint;
		bones.root = base.transform.InverseTransformPoint(bonePoint);
		Debug.DrawLine(firstJoint + new Vector3(0.5f, 0.5f, 0f), firstJoint - new Vector3(0.5f, 0.5f, 0f), Color.green);
		Debug.DrawLine(firstJoint + new Vector3(-0.5f, 0.5f, 0f), firstJoint + new Vector3(0.5f, -0.5f, 0f), Color.green);
		Debug.DrawLine(prevPoint + new Vector3(0.5f, 0.5f, 0f), prevPoint - new Vector3(0.5f, 0.5f, 0f), Color.red);
		Debug.DrawLine(prevPoint + new Vector3(-0.5f, 0.5f, 0f), prevPoint + new Vector3(0.5f, -0.5f, 0f), Color.red);
		// Outside the initial range, the first angle snaps to one edge, weighing distances by
		// initialsnapAngleRatio. With min -30, max 30, ratio 0.5 and angle -40, the test compares
		// 290*0.5 with 10*0.5, fails, and picks -30.
		float firstAngle = Angle(up, firstJoint - prevPoint);
		if (firstAngle < initialMinAngle)
		{
			float toMax = firstAngle + 360f - initialMaxAngle;
			if (toMax * (1f - initialsnapAngleRatio) < (initialMinAngle - firstAngle) * initialsnapAngleRatio)
			{
				firstAngle = initialMaxAngle;
			}
			else
			{
				firstAngle = initialMinAngle;
			}
		}
		else if (firstAngle > initialMaxAngle)
		{
			float toMin = initialMinAngle - (firstAngle - 360f);
			if (initialsnapAngleRatio * toMin < (firstAngle - initialMaxAngle) * (1f - initialsnapAngleRatio))
			{
				firstAngle = initialMinAngle;
			}
			else
			{
				firstAngle = initialMaxAngle;
			}
		}
		angles[0] = firstAngle;
		int j;
		// Each pass takes the segment ending at point j, using firstJoint in place of point 1, and
		// the segment after it. Their signed angle becomes angles[j] and the first segment's
		// length becomes distance[j-1], both clamped.
		for (j = 1; j < points.Length - 1; j++)
		{
			Vector3 point = (j == 1) ? firstJoint : points[j].transform.position;
			Vector2 segment = point - prevPoint;
			prevPoint = point;
			nextSegment = points[j + 1].transform.position - point;
			angles[j] = RangeAngle(Angle(segment, nextSegment));
			distance[j - 1] = RangeDist(segment.magnitude);
		}
		// With only two points the loop never runs, so distance[0] comes from the initial
		// Vector2.one, about 1.41, and is clamped to maxDist.
		distance[j - 1] = RangeDist(nextSegment.magnitude);
		for (j = 0; j < points.Length; j++)
		{
			if (immediate)
			{
				curangles[j] = angles[j];
				curdistances[j] = distance[j];
			}
			else
			{
				// Easing limits changes to maxAngleChangeSpeed degrees per second and
				// maxDistChangeSpeed per second.
				curangles[j] = Mathf.MoveTowardsAngle(curangles[j], angles[j], maxAngleChangeSpeed * Time.deltaTime);
				curdistances[j] = Mathf.MoveTowardsAngle(curdistances[j], distance[j], maxDistChangeSpeed * Time.deltaTime);
			}
			totalAngle += curangles[j];
			// This walk only draws the chain in the scene view; the bones receive the relative
			// angles and lengths, plus the root set earlier.
			float radians = totalAngle * (float)Math.PI / 180f;
			Vector2 step = default(Vector2);
			step.x = Mathf.Sin(radians) * curdistances[j];
			step.y = Mathf.Cos(radians) * curdistances[j];
			Vector2 nextBonePoint = bonePoint + step;
			Debug.DrawLine(bonePoint, nextBonePoint);
			bonePoint = nextBonePoint;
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
	/// Returns a signed angle in degrees, positive for clockwise turns. For a=(0,1) and b=(1,0) the
	/// cross term is -1, so the result is +90, matching the sin-for-x, cos-for-y stepping above.
	/// </summary>
	public float Angle(Vector2 a, Vector2 b)
	{
		float angle = Vector2.Angle(a, b);
		float sign = Mathf.Sign(a.x * b.y - a.y * b.x);
		return 0f - sign * angle;
	}

	public void OnEnable()
	{
		bones = GetComponent<TDQBones>();
	}
}
