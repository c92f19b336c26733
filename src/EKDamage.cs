/*
 * Switches between intact and damaged object sets. The first collision faster than damageVelocity
 * shows the damaged set, and a restart shows the intact set again.
 */
using UnityEngine;

public class EKDamage : MonoBehaviour
{
	public GameObject[] notDamaged;

	public GameObject[] damaged;

	public float damageVelocity = 3f;

	private bool isDamaged;

	private void Awake()
	{
		EKGameState.onRestart += Restart;
	}

	private void OnDestroy()
	{
		EKGameState.onRestart -= Restart;
	}

	private void Restart()
	{
		isDamaged = false;
		UpdateVisuals();
	}

	private void UpdateVisuals()
	{
		if (notDamaged != null)
		{
			for (int i = 0; i < notDamaged.Length; i++)
			{
				notDamaged[i].SetActive(!isDamaged);
			}
		}
		if (damaged != null)
		{
			for (int j = 0; j < damaged.Length; j++)
			{
				damaged[j].SetActive(isDamaged);
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D col)
	{
		// Squared speeds are compared. With damageVelocity 3 the threshold is 9, so a relative
		// velocity of (2,2.5) at 10.25 counts as damage.
		if (!isDamaged && col.relativeVelocity.sqrMagnitude > damageVelocity * damageVelocity)
		{
			isDamaged = true;
			UpdateVisuals();
		}
	}
}
