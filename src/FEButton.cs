/*
 * Slides the button's front toward the shadow's position while pressed and back on release or
 * cancel, then sends the configured message to the receiver on release. Press sets destination to
 * 1 and release or cancel set it to 0. The Tween coroutine moves position toward it, and OnEnable
 * snaps there directly.
 */
using UnityEngine;
using System.Collections;

public class FEButton : MonoBehaviour
{
	public Transform 	front;
	public Transform	shadow;
	float				tweenDuration = 0.15f;
	public string		message;
	public GameObject	receiver;
	public bool		    useBackButtonShortcut;
	

	float 		destination = 0.0f;
	float 		position = 0.0f;
	bool 		tweening = false;
	Vector3 	destPos;
	Vector3 	normPos;

	void Start ()
	{
		SoundMgr.StopStinger("PreRampDrama");
		SoundMgr.KillCrashPropList();

		normPos = front.transform.localPosition;
		destPos = shadow.transform.localPosition;
		// Keeps the front's own depth so the slide happens only in x and y.
		destPos.z = normPos.z;
	}

	void OnPress (UIUser user)
	{
		SoundMgr.PlayButtonSound("HUDButton");
		SoundMgr.StopStinger("PreRampDrama");
		SoundMgr.KillCrashPropList();
		destination = 1.0f;
		EnsureTweening();
	}

	void Update(){
		if(!UtilsHistory.ShowingScene.name.Equals("QuestionCharacter") && useBackButtonShortcut)
		{
			if(RenrivanBackShortcut.pressed 	||
			   (Input.GetButtonUp("PlayPause")))
			{
				if(!UtilsHistory.ShowingScene.name.Equals("Pause"))
				{
						// Cleared before handling so one back press triggers a single release.
						RenrivanBackShortcut.pressed=false;
						if (!UtilsHistory.IsInputDisabled)
						{
							SoundMgr.PlayButtonSound("HUDButton");
							OnRelease(null); //done with back button!!
						}
				}
			}
		}
	}

	void OnCancel (){
		destination = 0.0f;
		EnsureTweening ();
	}
	
	void OnRelease (UIUser user)
	{
		if (message == "OnQuitBtn")
		{
			SoundMgr.StopStinger("PreRampDrama");   
			SoundMgr.KillCrashPropList();
		}
		receiver.SendMessage (message, user);
		destination = 0.0f;
		EnsureTweening ();
	}
	
	void EnsureTweening ()
	{
		// The flag stops a second coroutine from starting. While inactive, no tween runs and
		// OnEnable applies the destination.
		if (!tweening && enabled && gameObject.activeInHierarchy)
			StartCoroutine ("Tween");
	}

	void OnEnable ()
	{
		front.transform.localPosition = Vector3.Lerp (normPos, destPos, destination);
		position = destination;
		tweening = false;
	}

	System.Collections.IEnumerator Tween ()
	{
		// Starting one 60th of a second back makes the first step move about a frame's worth
		// instead of nothing.
		float prevTime = Time.time - 1.0f / 60.0f;
		
		tweening = true;

		do
		{
			if (destination != position)
			{
				float now = Time.time;
				float delta = now - prevTime;
				prevTime = now;
				// Converts seconds to track fraction: with 0.15s duration, a 0.03s frame moves 0.2
				// of the way.
				delta /= tweenDuration;
				
				if (destination < position)
				{
					position -= delta;
	
					if (position < destination)
						position = destination;
				}
				else
				{
					position += delta;
	
					if (position > destination)
						position = destination;
				}
			}

			front.transform.localPosition = Vector3.Lerp (normPos, destPos, position);
			yield return new WaitForEndOfFrame ();
		}
		while (destination != position);
		
		tweening = false;
	}
}
