/*
 * Reuses a fixed set of Animator effects round-robin, placing the next one at each pickup
 * position, and hides them all on restart.
 */
using UnityEngine;

public class LevelPickupEffectMgr : MonoBehaviour {
	
	public Animator[] effects;
	
	private int nextEffect = 0;
	
	void Awake()
	{
		EKGameState.onRestart += Restart;
		LevelPickup.onPickup += Pickup;
	}

	void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
		LevelPickup.onPickup -= Pickup;
	}
	
	void Restart()
	{
		nextEffect = 0;
		for (int i = 0; i < effects.Length; i++)
		{
			effects[i].gameObject.SetActive(false);
		}
	}
	
	void Pickup(int coinValue, int numLevelPickups, Vector3 position)
	{
		// The y offset matches the current bob of the pickup material, so the effect lines up with
		// where the coin appeared.
		effects[nextEffect].transform.position = new Vector3(position.x, position.y + LevelPickupMgr.currentOffset, position.z);
		effects[nextEffect].gameObject.SetActive(true);
		effects[nextEffect].SetTrigger("Collected");
		nextEffect++;
		// With three effects, the fourth pickup reuses index 0 and restarts that effect.
		if (nextEffect >= effects.Length)
		{
			nextEffect = 0;
		}
	}
	
}
