/*
 * Adds air forces while both wheels are off the ground. A glide push along the body's right grows
 * as the body heading nears the flight direction, and the skycycle also gets an upward push that
 * is strongest when level.
 */
using UnityEngine;

public class EKBikeWings : MonoBehaviour 
{
	private const float maxAngleForUpForce = 45.0f;

	private EKBike bike;

	public float aerodynamicForce = 150.0f;
	public float maxAngleDiffForGlide = 90.0f;
	public float upForce = 100.0f;

	void Start()
	{
		this.bike = GetComponent<EKBike>();
	}
	
	public void BindItems(BindItem bindItem)
	{
		BindItem wingsItem = new BindItem("BikeWings");
		
		bindItem.AddChild(wingsItem);
		
		// Exposes aerodynamicForce in the range 0 to 1000 under a "BikeWings" child item.
		wingsItem.AddChild(BindFloat.Create<EKBikeWings>(0f, 1000f,this, "aerodynamicForce", string.Empty, false));
	}

	void FixedUpdate()
	{
		if (this.bike.GetComponent<Rigidbody2D>() && !this.bike.wheelEKBikeWheels[0].IsOnGround && !this.bike.wheelEKBikeWheels[1].IsOnGround)
		{
			// This measures the angle of the body's velocity direction. It is
			// then compared with the body rotation.
			float angle = Mathf.Atan2( this.bike.bikeBody.velocity.y, this.bike.bikeBody.velocity.x) * Mathf.Rad2Deg;
			// DeltaAngle wraps the difference, so angleDiff lies between 0 and 180 degrees.
			float angleDiff = Mathf.Abs( Mathf.DeltaAngle( this.bike.bikeBody.rotation, angle));
			
			ApplyGlideForces( angleDiff);
			
			if (this.bike.vehicleType == EKBike.VehicleType.skycycle)
			{
				ApplyUpwardsForce();
			}
		}        
	}
	
	private void ApplyGlideForces( float angleDiff)
	{
		if ( angleDiff < this.maxAngleDiffForGlide)
		{ // we're pointing SLIGHTLY in velocity's direction so glide
			// Linear falloff: with angleDiff 45 and a maximum of 90, half of aerodynamicForce is
			// applied, which is 75 at the default of 150.
			float glideRatio = ( this.maxAngleDiffForGlide - angleDiff) / this.maxAngleDiffForGlide;
			float force = glideRatio * this.aerodynamicForce;
			this.bike.bikeBody.GetComponent<Rigidbody2D>().AddForce( this.bike.bikeBody.transform.right * force);
		}
	}
	
	private void ApplyUpwardsForce()
	{ // If we are waving straight up, make us accelerate upwards;
		float rotDegree = Mathf.Abs( this.bike.bikeBody.rotation);
		
		if ( rotDegree < maxAngleForUpForce)
		{
			// At rotation 0 the full upForce applies, and it falls to nothing at 45 degrees either
			// way.
			float goingUpRatio = ( maxAngleForUpForce - rotDegree) / maxAngleForUpForce;
			float force = goingUpRatio * this.upForce;
			
			this.bike.bikeBody.GetComponent<Rigidbody2D>().AddForce( new Vector2( 0, 1) * force);
		}
	}
}
