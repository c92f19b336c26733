using UnityEngine;

public class EKTumbleWeed : MonoBehaviour
{
	public float radius = 0.45f;
	public float radiusVariation = 0.05f;
	public int radiusPoints = 20;
	
	public float averageSpeed = 40f;				//Average speed of rotation
	public float speedDelta = 20f;					//Speed variation when changing radius
	public float minSpeed = 0.1f;
	public float dir = 1f;							//Direction of rotation

	public Transform wrapPos;
	
	// Pre-generate the radius for X angles
	float[] radiuses;
	
	float maxX;
	float y;
	Transform trans;
	
	void Start()
	{
		maxX = wrapPos.localPosition.x;
		trans = transform;
		// y is the ground line under the wheel centre. Update adds the sampled radius back, so the
		// centre bobs as the outline changes.
		y = trans.localPosition.y - radius;
		Create();
	}
	
	void OnValidate()
	{
		Create();
	}
	
	void Create()
	{
		radiuses = new float[radiusPoints + 1];
		
		// Each radius lies between radius and radius + radiusVariation, because the subtracted
		// value is in [-radiusVariation, 0]. The extra last slot repeats the first, so sampling
		// near 360 degrees blends back into the start with no seam.
		for(int i = 0; i < radiusPoints; i++)
		{
			// Generate radiuses
			radiuses[i] = radius - (float)Random.Range(-radiusVariation, 0);
		}
		
		// Copy first radius to the end
		radiuses[radiusPoints] = radiuses[0];
	}
	
	// Sample the radius at the given angle, angle is in degrees here
	// Returns wrapped angle
	float Sample(out float radius, out float speed, float angle)
	{
		if(radiuses == null) Create();
		
		// We wrap the angle between 0-360 for simplicity
		angle %= 360f;
		if(angle < 0) angle += 360f;
		
		float radiusStep = 360f / radiusPoints;
		float pos = angle / radiusStep;
		float floor = Mathf.Floor(pos);
		int floorI = (int)floor;
		if(floorI < 0) floorI = 0;
		// Keeps floorI + 1 inside the array. With 20 points the step is 18 degrees, so angle 359
		// gives pos 19.94 and reads slots 19 and 20.
		if(floorI > radiuses.Length - 2) floorI = radiuses.Length - 2;
		float a = radiuses[floorI];
		float b = radiuses[floorI + 1];
		radius = Mathf.Lerp(a, b, pos - floor);
		// Speed follows the slope between neighbouring radii, scaled so a full radiusVariation
		// step adds speedDelta. radiusVariation must not be zero.
		speed = (b - a) / radiusVariation * speedDelta + averageSpeed;
		
		if(speed < minSpeed) speed = minSpeed;
		speed *= dir;
		return angle;
	}
	
	void Update () 
	{
		float radius, speed;
		float angle = Sample(out radius, out speed, trans.localRotation.eulerAngles.z);
		
		// Calculate new position
		Vector3 pos = trans.localPosition;
		pos.y = y + radius;
		float dt = speed * Time.deltaTime;
		// Rolling without slipping: distance equals radius times the turned angle in radians. With
		// radius 0.45 at 40 degrees per second, it moves about 0.31 units per second.
		pos.x += radius * Mathf.PI * dt / 180f;
		
		// Wrapping uses the local range 0..maxX, so wrapPos has to sit at a positive local x.
		if(pos.x > maxX)
		{
			pos.x = 0;
		}
		else if(pos.x < 0)
		{
			pos.x = maxX;
		}
		
		trans.localPosition = pos;
		
		// Calculate new angle
		angle -= dt;
		Vector3 euler = trans.localEulerAngles;
		euler.z = angle;
		trans.localEulerAngles = euler;
	}
	
	// Gizmo drawing
	void OnDrawGizmos()
	{
		if(radiuses == null) Create();
		
		Matrix4x4 mat = Gizmos.matrix;
		Color col = Gizmos.color;
		Gizmos.color = Color.yellow;
		Gizmos.matrix = transform.localToWorldMatrix;
		
		// Draw circle
		
		float angle = 0;
		
		int steps = radiusPoints * 4;
		
		Vector3 pos = Vector3.zero;
		Vector3 newPos = pos;
		for(int i = 0; i <= steps; i++)
		{
			angle = i * 360f / steps;
			float rangle = angle * Mathf.PI / 180f;
			float sampledRadius;
			float speed;
			
			Sample(out sampledRadius, out speed, angle);
			
			// Negated sin and cos start the outline at the bottom point and match the roll
			// direction used in Update.
			newPos.x = -Mathf.Sin(rangle) * sampledRadius;
			newPos.y = -Mathf.Cos(rangle) * sampledRadius;
			
			if(i > 0)
			{
				Gizmos.DrawLine(newPos, pos);
			}
			
			pos = newPos;
		}
		
		// Restore the gizmo state so later gizmo drawing is unaffected.
		Gizmos.matrix = mat;
		Gizmos.color = col;
	}
}
