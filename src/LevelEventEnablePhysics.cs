/*
 * Keeps the listed bodies kinematic until the event lets physics move them, and a restart makes
 * them kinematic again. Null entries are skipped.
 */
using UnityEngine;

public class LevelEventEnablePhysics : LevelEvent
{
	public Rigidbody2D[] bodies;

	public override void OnRestart()
	{
		SetIsKinematic (true);
	}
	
	public override void OnEvent()
	{
		SetIsKinematic (false);
	}

	void SetIsKinematic(bool isKinematic)
	{
		for (int i = 0; i < bodies.Length; ++i)
		{
			if (bodies[i] != null)
				bodies[i].isKinematic = isKinematic;
		}
	}
}
