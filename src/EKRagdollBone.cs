/*
 * Tracks which ground-layer and wheel-layer colliders one ragdoll bone touches, using Unity's
 * collision enter and exit callbacks keyed by collider. While the parent EKMan is invincible and
 * riding, a grounded timer builds up and ejects the rider once it passes 2. FixedUpdate also drops
 * ground contacts whose points have drifted away from the body. A restart clears everything, while
 * checkpoints save and a rewind restores only the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class EKRagdollBone : MonoBehaviour
{
	private const float collisionOutOfBounds = 1f;

	private int numGroundCollisions;

	private int numWheelCollisions;

	private Dictionary<Collider2D, Collision2D> groundCollisions = new Dictionary<Collider2D, Collision2D>();

	private Dictionary<Collider2D, Collision2D> wheelCollisions = new Dictionary<Collider2D, Collision2D>();

	private EKMan boneParent;

	private float timeBoneGrounded;

	private float timeBoneGroundedCheckpoint;

	/// <summary>
	/// -1 means not looked up yet; IsWheelLayer fills it on first use.
	/// </summary>
	private int bikeWheelsLayer = -1;

	private void Awake()
	{
		EKGameState.onRestart += Reset;
		EKGameState.onRewind += RestartCheckpoint;
		LevelMarker.checkpointReached += CheckpointReached;
		boneParent = GetComponentInParent<EKMan>();
	}

	private void OnDestroy()
	{
		EKGameState.onRestart -= Reset;
		EKGameState.onRewind -= RestartCheckpoint;
		LevelMarker.checkpointReached -= CheckpointReached;
	}

	private void Reset()
	{
		numGroundCollisions = 0;
		groundCollisions.Clear();
		numWheelCollisions = 0;
		wheelCollisions.Clear();
		timeBoneGrounded = 0f;
	}

	private void CheckpointReached()
	{
		timeBoneGroundedCheckpoint = timeBoneGrounded;
	}

	private void RestartCheckpoint()
	{
		timeBoneGrounded = timeBoneGroundedCheckpoint;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		// ContainsKey keeps a repeated enter from the same collider from counting twice.
		if (EKBikeWheel.IsGroundedLayer(coll.gameObject.layer) && !groundCollisions.ContainsKey(coll.collider))
		{
			groundCollisions.Add(coll.collider, coll);
			numGroundCollisions++;
		}
		if (IsWheelLayer(coll.gameObject.layer) && !wheelCollisions.ContainsKey(coll.collider))
		{
			wheelCollisions.Add(coll.collider, coll);
			numWheelCollisions++;
		}
	}

	private void OnCollisionExit2D(Collision2D coll)
	{
		if (EKBikeWheel.IsGroundedLayer(coll.gameObject.layer) && groundCollisions.ContainsKey(coll.collider))
		{
			groundCollisions.Remove(coll.collider);
			numGroundCollisions--;
		}
		if (IsWheelLayer(coll.gameObject.layer) && wheelCollisions.ContainsKey(coll.collider))
		{
			wheelCollisions.Remove(coll.collider);
			numWheelCollisions--;
		}
	}

	private bool IsWheelLayer(int layer)
	{
		if (bikeWheelsLayer == -1)
		{
			bikeWheelsLayer = LayerMask.NameToLayer("BikeWheels");
		}
		return layer == bikeWheelsLayer;
	}

	public bool IsGrounded()
	{
		return numGroundCollisions > 0;
	}

	public bool IsStuckToWheels()
	{
		return numWheelCollisions > 0;
	}

	private void FixedUpdate()
	{
		if (boneParent != null && boneParent.IsInvincible && EKGame.Pridevel.Man.OnBike)
		{
			// Time rises at twice the step and decays at one times it, so about one second of
			// steady contact passes 2; e.g. 0.6 s grounded then 0.4 s free leaves 1.2 - 0.4 = 0.8.
			if (numGroundCollisions > 0)
			{
				timeBoneGrounded += Time.deltaTime * 2f;
				if (timeBoneGrounded > 2f)
				{
					boneParent.EjectPridevel("Stuck", "invincibility", true);
				}
			}
			else
			{
				timeBoneGrounded = Mathf.Max(timeBoneGrounded - Time.deltaTime, 0f);
			}
		}
		UpdateCollision();
	}

	private void UpdateCollision()
	{
		foreach (KeyValuePair<Collider2D, Collision2D> groundCollision in groundCollisions)
		{
			if (!IsCollisionStillValid(groundCollision.Value))
			{
				// Break is required because removing invalidates the foreach enumerator, so at
				// most one stale entry goes per physics step.
				groundCollisions.Remove(groundCollision.Key);
				numGroundCollisions--;
				break;
			}
		}
	}

	private bool IsCollisionStillValid(Collision2D coll)
	{
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		int i = 0;
		while (i < coll.contacts.Length)
		{
			float sqrDistance = (coll.contacts[i].point - body.position).sqrMagnitude;
			// Squared distance above 1 means the point lies more than 1 unit from the body,
			// marking the stored collision stale.
			if (!(sqrDistance > 1f))
			{
				i++;
				continue;
			}
			return false;
		}
		return true;
	}
}
