/*
 * Tracks what one wheel touches and judges hard landings. Ground and harmless-obstacle contacts
 * are kept in separate dictionaries with matching counters, and IsOnGround and GroundVelocity are
 * derived from them. FixedUpdate eases the idle torque and a damped grounded value toward targets
 * set by grounding, then prunes contacts that have drifted away. Each ground contact runs
 * UpdateContact, which splits the impact velocity along the suspension axis and across it. It
 * breaks the suspension and ejects the rider when either part exceeds a limit scaled by the
 * strength stat. Update shows the brake and idle state on breakVisual.
 */
using UnityEngine;
using System.Collections.Generic;

public class EKBikeWheel : MonoBehaviour 
{
	const float collisionOutOfBounds = 1f;
	const float minStrength = 1f;
	const float maxStrength = 2f;

	public bool drive = true;
	public float maxDownwardsForce = 8f;
	public float maxSidewaysForce = 3.5f;
	public WheelPos position;
	/// <summary>
	/// Keyed by collider so repeated stay callbacks replace the stored Collision2D instead of
	/// counting the same surface twice. groundCollisions mirrors this dictionary's count.
	/// </summary>
	public Dictionary< Collider2D, Collision2D> collisions = new Dictionary< Collider2D, Collision2D> ();
	public Dictionary< Collider2D, Collision2D> harmlessCollisions = new Dictionary< Collider2D, Collision2D> ();

	public Vector2 force;
	public float curWheelTorque = 0.0f;
	public float wheelStoredForce;
	public float defaultMass;
	public float brake = 0f;
	public bool idleTorque = false;
	public float curIdleTorq = 0f;
	public Vector2 normal;
	public JointMotor2D motor;

	public WheelJoint2D wheelJoint;
    public float skid = 0f;
    public float managed = 0;
	public float dampedIsGrounded = 0f;
	public Vector2 suspensionForce;
	public bool suspensionBroken = false;
	private float strengthMultiplier = 0f;
	private float radius;

	Vector3 xAxis = new Vector3 (1, 0, 0);
	public SpriteRenderer breakVisual;
	EKBike bike;

	public int groundCollisions = 0;
	public int harmlessObstacleCollisions = 0;
	
	private Rigidbody2D ourBody;

	private static int groundMask = -1;

	/// <summary>
	/// Averages the velocity of each touched rigidbody at its first contact point. Contacts from
	/// both dictionaries count. Colliders without a rigidbody or contacts are skipped, and the
	/// result is zero when nothing qualifies. Two contacts moving at (2,0) and (4,0) give (3,0).
	/// </summary>
	public Vector2 GroundVelocity
	{
		get 
		{
			float nContactPoints = 0f;
			
			Vector2 groundVelocity = Vector2.zero;
			foreach (Collision2D collision in collisions.Values)
			{
				if (collision.rigidbody && collision.contacts.Length > 0)
				{
					groundVelocity += collision.rigidbody.GetPointVelocity(collision.contacts[0].point);
					++nContactPoints;
				}
			}
			
			foreach (Collision2D collision in harmlessCollisions.Values)
			{
				if (collision.rigidbody && collision.contacts.Length > 0)
				{
					groundVelocity += collision.rigidbody.GetPointVelocity(collision.contacts[0].point);
					++nContactPoints;
				}
			}
			
			if (nContactPoints > 0)
			{
				groundVelocity /= nContactPoints;
			}
			return groundVelocity;
		}
	}
    
	/// <summary>
	/// Reset has to run before ground contacts are judged. strengthMultiplier is 0 until then and
	/// scales both break limits in UpdateContact.
	/// </summary>
	public void Reset()
	{
		collisions.Clear ();
		harmlessCollisions.Clear();

		groundCollisions = 0;
		harmlessObstacleCollisions = 0;
		ClearContact();
		suspensionBroken = false;
		suspensionForce = Vector2.zero;
		skid = 0.0f;
		strengthMultiplier = GetStrengthMultiplier();
	}

	public float Radius
	{
		get
		{
			return radius;
		}
	}

	public bool IsOnGround
	{
		get
		{
			return groundCollisions > 0 || IsOnHarmlessCollision;
		}
	}

	public bool IsOnHarmlessCollision
	{
		get
		{
			// Returns true at the first harmless collider with no Rigidbody2D, with a
			// WheelJoint2D, or with a body whose vertical speed is below 0.5. A body moving at vy
			// = 1 with no joint is skipped and does not ground the wheel.
			if (harmlessObstacleCollisions > 0)
			{
				foreach( KeyValuePair<Collider2D, Collision2D> entry in harmlessCollisions)
				{
					Collider2D collider = entry.Key;
					
					Rigidbody2D body = collider.GetComponent<Rigidbody2D>();
					WheelJoint2D wheel = collider.GetComponent<WheelJoint2D>();

					if (body != null && !(Mathf.Abs(body.velocity.y) < 0.5f) && wheel == null)
					{
						continue;
					}

					return true;
				}
			}

			return false;
		}
	}

	public bool IsOnTrampoline
	{
		get
		{
			// Any harmless collider that carries a WheelJoint2D counts.
			if (harmlessObstacleCollisions > 0)
			{
				foreach( KeyValuePair<Collider2D, Collision2D> entry in harmlessCollisions)
				{
					Collider2D collider = entry.Key;

					WheelJoint2D wheel = collider.GetComponent<WheelJoint2D>();
					if (wheel != null)
					{
						return true;
					}
				}
			}
			
			return false;
		}
	}

	void Awake()
	{
        LevelHarmlessObstacle.onChangeLayer += RemoveHarmlessObstacle;
        // 10 is the mass used when the wheel has no Rigidbody2D. The radius then falls back to
        // 0.295.
        defaultMass = 10;
		if ( GetComponent<Rigidbody2D>())
		{
			defaultMass = GetComponent<Rigidbody2D>().mass;
		}

		bike = GetComponentInParent<EKBike>();

		radius = GetComponent<Rigidbody2D>() ? ( GetComponent<Rigidbody2D>().GetComponent<Collider2D>() as CircleCollider2D).radius : 0.295f;
		ourBody = GetComponent<Rigidbody2D>();
	}

    void OnDestroy()
    {
        LevelHarmlessObstacle.onChangeLayer -= RemoveHarmlessObstacle;
    }

    void Update()
    {
        float newScale = 1.0f;
        Color newColor;
        newColor.a = 1.0f;
        // Red shows brake. Green appears only when there is no brake, no idle torque and the wheel
        // drives. Blue marks idle torque.
        newColor.r = brake;
        newColor.g = 0.0f;
        if (brake == 0f && !idleTorque && drive)
        {
            newColor.g = 1.0f;
        }

        if (idleTorque)
        {
            // Maps curIdleTorq from the air torque to the ground torque onto a scale of 0.5 to 1.
            // With air 0, ground 10 and current 5, the scale is 0.75.
            newScale = 0.5f + 0.5f * ((curIdleTorq - bike.bikeParam.wheelIdleTorqueAir) / (bike.bikeParam.wheelIdleTorqueGround - bike.bikeParam.wheelIdleTorqueAir));
            newColor.b = 1.0f;
        }
        else
        {
            newColor.b = 0.0f;
        }
        breakVisual.color = newColor;
        breakVisual.transform.localScale = new Vector3(newScale, newScale, 1.0f);
    }

	public static bool IsGroundedLayer( int layer)
	{
		// Shift binds tighter than &, so this tests the layer's bit in GroundMask. The mask
		// includes HarmlessObstacle, so callers check IsHarmlessLayer first.
		if ((1 << layer & GroundMask) == 0)
		{
			return false;
		}
		return true;
	}

	public static bool IsHarmlessLayer( int layer)
	{
		if ( layer == LayerMask.NameToLayer( "HarmlessObstacle"))
		{
			return true;
		}
		return false;
	}

	public static int GroundMask
	{
		get 
		{ 
			// -1 is the marker for "not built yet". The mask is built on first use and cached for
			// all wheels.
			if ( groundMask == -1)
			{
				groundMask = 1 << LayerMask.NameToLayer( "Ground") | 1 << LayerMask.NameToLayer( "GroundForStands") | 1 << LayerMask.NameToLayer( "HarmlessObstacle");
			}
			return groundMask; 
		}
	}

	void FixedUpdate ()
	{
		float onGround;
		float idlingTorque;
		
		if (IsOnGround)
		{
			idlingTorque = this.bike.bikeParam.wheelIdleTorqueGround;
			onGround = 1.0f;
		}
		else
		{
			idlingTorque = this.bike.bikeParam.wheelIdleTorqueAir;
			onGround = 0.0f;
		}

		// Both values move toward their targets each step through EKBike.TendTowards at
		// idleTorqChangeRate. They follow grounding changes over time rather than at once.
		this.curIdleTorq = EKBike.TendTowards(this.curIdleTorq, idlingTorque, bike.bikeParam.idleTorqChangeRate);
		this.dampedIsGrounded = EKBike.TendTowards (this.dampedIsGrounded, onGround, bike.bikeParam.idleTorqChangeRate);

		UpdateCollision();
	}

	void OnCollisionEnter2D( Collision2D coll)
	{
		// Objects carrying EKIgnoreForGrounded never count as ground or harmless contacts.
		if (coll.gameObject.GetComponent<EKIgnoreForGrounded>() != null)
		{
			return;
		}

		if (IsHarmlessLayer(coll.gameObject.layer))
		{
			if (!harmlessCollisions.ContainsKey( coll.collider))
			{
				harmlessCollisions.Add( coll.collider, coll);
				++harmlessObstacleCollisions;
			}
			else
			{
				harmlessCollisions[ coll.collider] = coll;
			}
		}
		else if ( IsGroundedLayer( coll.gameObject.layer))
		{
			if (!collisions.ContainsKey ( coll.collider))
			{
				collisions.Add( coll.collider, coll);
				++groundCollisions;
			}
			else
			{
				collisions[ coll.collider] = coll;
			}

			// Runs on every enter and stay, so the suspension is checked each physics step while
			// touching ground.
			UpdateContact( coll);
		}
	}

	private void UpdateCollision()
	{
		foreach( KeyValuePair<Collider2D, Collision2D> entry in collisions)
		{
			Collision2D collision = entry.Value;
			// Removes only one stale entry per dictionary scan and returns at once, because
			// editing a dictionary during foreach throws. A harmless entry is only checked in a
			// step where no ground entry was removed.
			if ( !IsCollisionStillValid( collision))
			{
				Collider2D collider = entry.Key;
				collisions.Remove( collider);
				--groundCollisions;
				Debug.Log( "Removing collision with " + collider.name);
				return;
			}
		}

		foreach( KeyValuePair<Collider2D, Collision2D> entry in harmlessCollisions)
		{
			Collision2D collision = entry.Value;
			if ( !IsCollisionStillValid( collision))
			{
				Collider2D collider = entry.Key;
				harmlessCollisions.Remove( collider);
				--harmlessObstacleCollisions;
				Debug.Log( "Removing collision with " + collider.name);
				return;
			}
		}
	}

	private bool IsCollisionStillValid( Collision2D coll)
	{
		for (int j = 0; j < coll.contacts.Length; j++)
		{
			// Compares squared distance with 1, so any contact point more than 1 unit from the
			// wheel body invalidates the collision.
			float sqrMagnitude = (coll.contacts[j].point - ourBody.position).sqrMagnitude;

			if (sqrMagnitude > collisionOutOfBounds)
			{
				return false;
			}
		}
		return true;
	}

	void OnCollisionStay2D( Collision2D coll)
	{
		OnCollisionEnter2D( coll);
	}

	void OnCollisionExit2D( Collision2D coll)
	{
		if (IsHarmlessLayer(coll.gameObject.layer))
		{
			RemoveHarmlessObstacle( coll.collider);
		}
		else if ( IsGroundedLayer( coll.gameObject.layer))
		{
			if ( collisions.ContainsKey( coll.collider))
			{
				collisions.Remove( coll.collider);
				--groundCollisions;

				// The suspension force is cleared only when the last ground collider leaves. force
				// is zeroed on every exit.
				if ( groundCollisions == 0)
				{
					ClearContact();
				}
			}
		}

		force = Vector2.zero;
	}
	
    void RemoveHarmlessObstacle( Collider2D coll2D)
    {
        if (harmlessCollisions.ContainsKey(coll2D))
		{
			harmlessCollisions.Remove (coll2D);
            --harmlessObstacleCollisions;
		}
    }

	public void ClearContact()
	{
		// A broken suspension keeps its last force. Only Reset clears it.
		if ( !suspensionBroken)
		{
			suspensionForce = Vector3.zero;
		}
	}
	
	private void UpdateContact( Collision2D col)
	{
		if ( col.contacts.Length > 0)
		{
			normal = col.contacts[0].normal.normalized;
			// Rotating the normal by -90 degrees gives the surface tangent. A normal of (0,1)
			// yields (1,0).
			force = Quaternion.Euler(0, 0, -90) * normal;
			
			for ( int i = 0; i < col.contacts.Length && !suspensionBroken; i++) 
			{
				ContactPoint2D contact = col.contacts [i];
				// dir is the suspension axis in world space. The joint's suspension angle is
				// applied to the x axis, which is then converted by the joint's transform.
				Quaternion rotWheel = Quaternion.Euler(0, 0, wheelJoint.suspension.angle);
				Vector3 worldAxis = rotWheel * xAxis;
				Vector3 dir = wheelJoint.transform.TransformDirection (worldAxis);

				normal = col.contacts[0].normal.normalized;

				Vector3 totalForce = (Vector3)col.relativeVelocity;
				Vector3 normalized =  contact.normal.normalized;
				// collisionNormal is the part of the relative velocity along this contact's
				// normal. Its projections on dir and on the axis across it become suspensionForce
				// y and x. Each contact overwrites these values, and the loop stops once the
				// suspension breaks.
				float magnitud = Vector3.Dot(totalForce, normalized);
				Vector3 collisionNormal = (magnitud) * normalized;

				Debug.DrawRay( contact.point, normalized, Color.cyan);
				Debug.DrawRay( contact.point, collisionNormal, Color.red);

				suspensionForce.y = Vector3.Dot( dir, collisionNormal);

				Vector3 right = Vector3.Cross( dir, Vector3.forward);
				suspensionForce.x = Vector3.Dot( right, collisionNormal);

				// A positive sideways force on the rear wheel is cut to 35 percent before the
				// limit check.
				if ( position == WheelPos.Rear && suspensionForce.x > 0)
				{
					suspensionForce.x *= 0.35f;
				}

				// With a multiplier of 1.5, the sideways limit is 3.5 × 1.5 = 5.25. The vertical
				// limit comes from the bike definition scaled the same way.
				if (Mathf.Abs(suspensionForce.y) > bike.bikeDef.suspensionBreakForce * strengthMultiplier || Mathf.Abs(suspensionForce.x) > maxSidewaysForce * strengthMultiplier)
				{
					suspensionBroken = true;

					SoundMgr.PlayStinger("Ouch", true);

					if (bike != null && bike.Pridevel != null && bike.Pridevel.Man != null)
					{
						bike.Pridevel.Man.EjectPridevel( "hard_landing", suspensionForce + " > " + bike.bikeDef.suspensionBreakForce, false);
					}
				}
			}
		}
	}

	private float GetStrengthMultiplier( )
	{
		EKProfileStat stat = EKProfileMgr.GetStat(EKProfileStats.Strength);
		// Maps the stat ratio linearly onto 1 to 2: a ratio of 0 gives 1, and 0.5 gives 1.5.
		float multiplier = ((stat.CurValueAsRatio * (maxStrength - minStrength) + minStrength));
		return multiplier;
	}

	private void CheckWheelCollisionsDebug( )
	{
		CircleCollider2D ourCollider = this.GetComponent<CircleCollider2D>();
		
		bool shouldBeOnGround;
		// Compares what the physics engine reports as touching with the counters, and logs the
		// name of each stored collider when they disagree.
		if (ourCollider.IsTouchingLayers(LayerMask.GetMask( new string[] { "Ground", "GroundForStands"})))
		{
			shouldBeOnGround = true;
		}
		else
		{
			shouldBeOnGround = false;
		}

		if ( (shouldBeOnGround && groundCollisions <= 0) || (!shouldBeOnGround && groundCollisions > 0))
		{
			Debug.Log( "CLM " + name + " shouldBeGrounded = " + shouldBeOnGround + ", groundCollisions = " + groundCollisions);
			
			foreach( KeyValuePair<Collider2D, Collision2D> entry in collisions)
			{
				Collider2D coll2D = entry.Key;
				
				Debug.Log("CLM " + coll2D.name);
			}
		}
		
		bool shouldBeOnHarmless;
		if (ourCollider.IsTouchingLayers(LayerMask.GetMask( new string[] { "HarmlessObstacle" })))
		{
			shouldBeOnHarmless = true;
		}
		else
		{
			shouldBeOnHarmless = false;
		}
		
		if ( (shouldBeOnHarmless && harmlessObstacleCollisions <= 0) || (!shouldBeOnHarmless && harmlessObstacleCollisions > 0))
		{
			Debug.Log( "CLM " + name + " shouldBeOnHarmless = " + shouldBeOnHarmless + ", harmlessObstacleCollisions = " + harmlessObstacleCollisions);

			foreach( KeyValuePair<Collider2D, Collision2D> entry in harmlessCollisions)
			{
				Collider2D coll2D = entry.Key;
				
				Debug.Log("CLM " + coll2D.name);
			}
		}
	}
}
