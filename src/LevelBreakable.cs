/*
 * A breakable object. When a bike or rider collider enters its trigger at or above breakSpeed, it
 * turns collideWithMe into a trigger, disables its own collider, raises the static onBreak event
 * and disables toggleJoints. A full restart always puts it back together. A rewind does so only if
 * its collider was enabled when the last checkpoint was reached.
 */
using UnityEngine;
using System;

public class LevelBreakable : MonoBehaviour
{
	public enum CollidedWith { Unknown, Bike, Pridevel }
	static int[] layerInts;

	public float breakSpeed;
	public Collider2D collideWithMe;
	public Joint2D[] toggleJoints;

	public static System.Action onBreak = null; // static since these will be recreated in the systems
	public Collider2D collider;

	public string audioEvent = null;

	static string[] pridevelLayerStrings = { "BikeWheels", "BikeBody", "Pridevel", "PridevelTorso" };
	bool enabledAtChekpoint;
	/// <summary>
	/// The result depends on the order of pridevelLayerStrings: indexes 0 and 1 are the bike parts, and
	/// anything after them counts as the rider.
	/// </summary>
	public static CollidedWith IsPlayer( int layer )
	{
		// The layer numbers are built on first use into a static array shared by every instance.
		if (layerInts == null)
		{
			layerInts = new int[pridevelLayerStrings.Length];
			for (int i = 0; i < pridevelLayerStrings.Length; i++)
				layerInts[i] = LayerMask.NameToLayer( pridevelLayerStrings[i] );
			if (layerInts == null)
				return CollidedWith.Unknown;
		}

		// The index of the matching name picks the result: a BikeWheels or BikeBody layer (index 0
		// or 1) gives Bike, and Pridevel or PridevelTorso (index 2 or 3) gives Pridevel.
		for( int i = 0; i < layerInts.Length; i++ )
			if( layerInts[i] == layer )
				return ( i > 1 ) ? CollidedWith.Pridevel : CollidedWith.Bike;
		return CollidedWith.Unknown;
	}

	void Awake()
	{
		collider = GetComponent<Collider2D>();
		EKGameState.onRestart += Restart;
		EKGameState.onRewind += RestartCheckpoint;
		LevelMarker.checkpointReached += ChekpointReached;
	}

	void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
		EKGameState.onRewind -= RestartCheckpoint;
		LevelMarker.checkpointReached -= ChekpointReached;
	}

	void Restart()
	{
		collideWithMe.isTrigger = false;
		collider.enabled = true;
		SetJoints(true);
	}

	void ChekpointReached()
	{
		// Snapshot read by RestartCheckpoint: a piece that was already broken at the checkpoint
		// stays broken after a rewind.
		enabledAtChekpoint = this.collider.enabled;
	}

	void RestartCheckpoint()
	{
		if (enabledAtChekpoint)
		{
			collideWithMe.isTrigger = false;
			collider.enabled = true;
			SetJoints(true);
		}
	}

	void SetJoints( bool enabled )
	{
		for (int i = 0; i < toggleJoints.Length; i++)
		{
			// Null slots in the inspector array are skipped.
			if (toggleJoints[i] != null)
				toggleJoints[i].enabled = enabled;
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		// Squared speed is compared with breakSpeed squared, so no square root is needed. With
		// breakSpeed 4, sqrMagnitude must reach 16. The entering collider must have an attached
		// Rigidbody2D.
		float speed = other.attachedRigidbody.velocity.sqrMagnitude;

		if (speed < ( breakSpeed * breakSpeed ) )
			return;
		
		if( IsPlayer( other.gameObject.layer ) != CollidedWith.Unknown )
		{
			collideWithMe.isTrigger = true;
			collider.enabled = false;
			if (null != onBreak)
				onBreak();
			SetJoints(false);
			return;
		}
	}
}
