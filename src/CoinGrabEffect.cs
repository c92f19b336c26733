/*
 * Deactivates its own GameObject when OnFinish is called on it.
 */
using UnityEngine;

public class CoinGrabEffect : MonoBehaviour
{
	private void OnFinish()
	{
		gameObject.SetActive(false);
	}
}
