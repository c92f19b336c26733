/*
 * Pushes the cape's physics points each fixed step. The push is a wind force opposite the rider
 * torso's velocity plus an idle wind, clamped in length. Points that stray beyond a growing radius
 * from the visual are disabled. Nothing runs until SetVisual supplies the torso body. Restart and
 * hide-cape events show or hide the visual's object.
 */
using System;
using UnityEngine;

public class EKCape : MonoBehaviour
{
	public Rigidbody2D anchor;

	public Rigidbody2D endAnchor;

	public float forceClamp = 1f;

	public float reenableTime = 0.5f;

	public float stretchMax = 1.1f;

	public EKCapePoint[] points;

	public Vector2 idleWindForce;

	public float speedMultiplier;

	private Rigidbody2D pridevelRigidBody;

	private Vector2 force;

	private EKCapeVisual visual;

	public void SetKinimatic(bool kinimatic)
	{
		for (int i = 0; i < points.Length; i++)
		{
			points[i].GetComponent<Rigidbody2D>().isKinematic = kinimatic;
		}
	}

	private void Awake()
	{
		EKGameState.onRestart += ResetCape;
		LevelBoxTrigger.onHideCape += HideCape;
	}

	private void OnDestroy()
	{
		EKGameState.onRestart -= ResetCape;
		LevelBoxTrigger.onHideCape -= HideCape;
	}

	private void ResetCape()
	{
		if (visual != null)
		{
			visual.gameObject.SetActive(true);
		}
	}

	private void HideCape()
	{
		if (visual != null)
		{
			visual.gameObject.SetActive(false);
		}
	}

	public void SetVisual(EKCapeVisual visual, EKMan man)
	{
		this.visual = visual;
		visual.cape = this;
		pridevelRigidBody = man.torsoRigidBody;
	}

	public void FixedUpdate()
	{
		if (!pridevelRigidBody)
		{
			return;
		}
		// Example: torso velocity (4,0), speedMultiplier 0.5 and idle wind (0,0.2) give (-2,0.2).
		// That has length about 2.01, so with forceClamp 1 it is rescaled to length 1.
		force = pridevelRigidBody.velocity * (0f - speedMultiplier) + idleWindForce;
		if (force.magnitude > forceClamp)
		{
			force.Normalize();
			force *= forceClamp;
		}
		Vector3 visualPosition = visual.transform.position;
		float allowedRadius = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			points[i].GetComponent<Rigidbody2D>().AddForce(force);
			// The allowed radius grows with each point along the chain. With joint distances of
			// 0.1 and stretchMax 1.1, point 0 may sit 0.11 away and point 1 may sit 0.22 away.
			allowedRadius += stretchMax * points[i].Joint.distance;
			if ((points[i].transform.position - visualPosition).sqrMagnitude > allowedRadius * allowedRadius)
			{
				// Disabling turns off the point's collider, and the point turns it back on after
				// the cape's reenableTime.
				points[i].Disable();
			}
		}
	}

	public void UnlinkMan()
	{
	}
}
