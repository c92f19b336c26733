/*
 * Sets the background for a menu screen. Entering the screen switches to its background state.
 * Gaining focus switches the bar state when the switch is forced, when the bar state differs from
 * the current one, or when this component has not set it yet.
 */
using UnityEngine;

public class FEBackgroundState : MonoBehaviour {
	
	public EKBackgroundState state;
	public EKBackgroundBarState barState;
	
	public bool forceTransitionIfSame;
	
	bool barSetYet = false;
	
	void OnEnter(){
		if (!enabled || EKBackground.instance == null){
			return;
		}
		
		if (state != null){
			EKBackground.TransitionToState(state);
		}
	}
	
	void OnGainFocus(){
		if (!enabled || EKBackground.instance == null){
			return;
		}
	    
		if (barState != null){
	    	if (forceTransitionIfSame || barState != EKBackground.instance.currentBarState || !barSetYet){
				EKBackground.TransitionToState(barState);
				barSetYet = true;
		    }
	    }
	}
}
