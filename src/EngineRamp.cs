/*
 * Drives engine throttle sounds through Fabric events and returns the given speed adjusted by this
 * frame's time. The looping up and down sounds are swapped only when the throttle state changes,
 * and speed rises or falls by the frame time. Reaching max switches to a max sound once, and Off
 * stops all three sounds and returns 0.
 */
using UnityEngine;

public class EngineRamp : MonoBehaviour {
	
	string previousThrottleState = "Nothing";
	float increment = .05f;
	float max = 6.58f;
	bool atMax = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
    public float SetThrottleSound(string throttleState, float currentSpeed) {
	    switch(throttleState) {
			case "ThrottleUp":
				// Sounds restart and pitch is set only on entering this state. While the throttle
				// is held, pitch stays at its value from entry.
				if(previousThrottleState != "ThrottleUp") {
					Fabric.EventManager.Instance.PostEvent("ThrottleDown", Fabric.EventAction.StopSound, null, gameObject);
					Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.PlaySound, null, gameObject);
					Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.SetPitch, currentSpeed, gameObject);
					previousThrottleState = "ThrottleUp";
				}			
			            
				currentSpeed = currentSpeed + Time.deltaTime;
				if(currentSpeed >= max) {
					// Past max, speed is pinned just above it, at 6.63. atMax makes the max sound
					// start only once.
					currentSpeed = max + increment;
					if(!atMax) {
						Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.StopSound, null, gameObject);
						Fabric.EventManager.Instance.PostEvent("ThrottleMax", Fabric.EventAction.PlaySound, null, gameObject);
						atMax = true;
					}
				}
				
				return currentSpeed;
			case "ThrottleDown":
				if(atMax) {
					atMax = false;
					Fabric.EventManager.Instance.PostEvent("ThrottleMax", Fabric.EventAction.StopSound, null, gameObject);
				}
				
				if(previousThrottleState != "ThrottleDown") {
					Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.StopSound, null, gameObject);
					Fabric.EventManager.Instance.PostEvent("ThrottleDown", Fabric.EventAction.PlaySound, null, gameObject);
					// Down pitch is the gap to max; for example, speed 4.58 gives 2, and past max 0.
					Fabric.EventManager.Instance.PostEvent("ThrottleDown", Fabric.EventAction.SetPitch, Mathf.Max(max-currentSpeed, 0f), gameObject);
					previousThrottleState = "ThrottleDown";
				}
			
			
				currentSpeed = currentSpeed - Time.deltaTime;
				if(currentSpeed < .01f) {
					currentSpeed = .01f;
				}
				return currentSpeed;
			case "Off":
				Fabric.EventManager.Instance.PostEvent("ThrottleDown", Fabric.EventAction.StopSound, null, gameObject);
				Fabric.EventManager.Instance.PostEvent("ThrottleUp", Fabric.EventAction.StopSound, null, gameObject);
				Fabric.EventManager.Instance.PostEvent("ThrottleMax", Fabric.EventAction.StopSound, null, gameObject);		
				
				previousThrottleState = "Off";
				atMax = false;
				return 0;
			// Unknown states return 0 and change neither the sounds nor the stored state.
			default:
				return 0;
	    }
    }
			
}
