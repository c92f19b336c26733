/*
 * Stops the configured stinger whenever any 2D collider enters this trigger.
 */
using UnityEngine;

public class AudioBoxTriggerKill : MonoBehaviour {
	
	[SerializeField] private string soundStinger;
	void OnTriggerEnter2D(Collider2D other) {
		SoundMgr.StopStinger(soundStinger);
	}
}
