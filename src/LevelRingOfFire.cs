/*
 * A hoop that reports when the rider's torso enters its middle trigger or passes over its top,
 * through static events. It ignores both once it has tipped over. A hoop with no HingeJoint2D on
 * itself or a parent is treated as standing: it cannot gain upward velocity, and tilting past 15
 * degrees marks it knocked over. Jump-through and knock-over totals persist through TDPlayerPrefs.
 */
using UnityEngine;

public class LevelRingOfFire : MonoBehaviour {

	public static System.Action onHoopEntered;
	public static System.Action onHoopJumpOver;
	public static System.Action onHoopKnockedOver;

	public Vector2 centerOfGravity;
	
	private int pridevelLayerInt;
	private bool knockedOver;
	private bool isOnStand;
	Rigidbody2D rb;
	
	void Awake()
	{
		rb = this.GetComponent<Rigidbody2D>();
		if (rb != null)
			this.GetComponent<Rigidbody2D>().centerOfMass = centerOfGravity;
		EKGameState.onRestart += Restart;
		// A hinge on this object or a parent means the hoop hangs, so the stand constraint and
		// tilt check are skipped.
		if (this.GetComponent<HingeJoint2D>() != null || this.GetComponentInParent<HingeJoint2D>() != null)
			isOnStand = false;
		else
			isOnStand = true;
	}

	void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
	}

	void FixedUpdate()
	{
		if (isOnStand && rb != null)
		{
			// Constrain vertical velocity.
			Vector2 vel = rb.velocity;
			// Only upward motion is removed, so the hoop can still fall and slide but not be
			// lifted.
			if (vel.y > 0.0f)
			{
				vel.y = 0.0f;
				this.GetComponent<Rigidbody2D>().velocity = vel;
			}

			// Check if the ring has fallen over
			if (!knockedOver)
			{
				// DeltaAngle maps 350 degrees to -10, so a tilt past 15 degrees either way counts.
				// The count happens once until Restart clears knockedOver.
				if (Mathf.Abs(Mathf.DeltaAngle(0.0f, transform.rotation.eulerAngles.z)) > 15.0f)
				{
					knockedOver = true;
					RingsOfFireKnockedOver += 1;
					if (onHoopKnockedOver != null)
						onHoopKnockedOver();
				}
			}	
		}
	}
	
	void Restart()
	{
		knockedOver = false;
	}
	
	public void CollisionTriggered(LevelRingOfFireTrigger.HoopTriggerType triggerType)
	{
		// don't trigger anything
		if (knockedOver)
			return;
		
		switch (triggerType)
		{
			case LevelRingOfFireTrigger.HoopTriggerType.middle:
				RingsOfFireJumpedThrough += 1;
				if (onHoopEntered != null)
					onHoopEntered();
				break;
			case LevelRingOfFireTrigger.HoopTriggerType.top:
				if (onHoopJumpOver != null)
				{
					onHoopJumpOver();
				}
				break;
		}
	}

	static public int RingsOfFireJumpedThrough
	{
		get
		{
			// These strings are the stored keys, and changing them would start the counts from
			// zero.
			return TDPlayerPrefs.GetInt("StatRingsOFfireJumpedThrough", 0);
		}
		set
		{
			TDPlayerPrefs.SetInt("StatRingsOFfireJumpedThrough", value, TDPlayerPrefsSyncType.Largest, 0);
		}
	}

	static public int RingsOfFireKnockedOver
	{
		get
		{
			return TDPlayerPrefs.GetInt("StatRingsOfFireKnockedOver", 0);
		}
		set
		{
			TDPlayerPrefs.SetInt("StatRingsOfFireKnockedOver", value, TDPlayerPrefsSyncType.Largest, 0);
		}
	}

}
