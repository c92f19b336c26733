/*
 * Plays a Fabric sound event on this object while a collider stays inside its trigger, and stops
 * it when a collider leaves.
 */
using UnityEngine;

public class AudioPlayPropSound : MonoBehaviour {
	
	[SerializeField] private string propSound;
	[SerializeField] private bool stopOnExit;
	[SerializeField] private bool addToCrashList;
	bool played;

	void OnTriggerEnter2D(Collider2D other) {
	}

	void OnTriggerExit2D(Collider2D other){
		Fabric.EventManager.Instance.PostEvent(propSound, Fabric.EventAction.StopSound, null, gameObject);
		played = false;
	}

	/// <summary>
	/// The played latch allows one post per stay until exit clears it, and SoundMgr must allow prop
	/// triggers globally.
	/// </summary>
	void OnTriggerStay2D(Collider2D other){
		if( !Fabric.EventManager.Instance.IsEventActive(propSound, gameObject) 
			&& other != null
		   	&& SoundMgr.allowAudioPropTriggers 
			&& !played ){

			Fabric.EventManager.Instance.PostEvent(propSound, Fabric.EventAction.PlaySound, null, gameObject);
			played = true;

			if(addToCrashList)
				SoundMgr.AddToPropList(propSound, gameObject);

		}
	}
}
