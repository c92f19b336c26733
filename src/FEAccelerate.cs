/*
 * Turns a drag into throttle input: touches right of screen centre hold accelerate, left of centre
 * hold brake, and a release or drop lets go of both.
 */
using UnityEngine;

public class FEAccelerate : MonoBehaviour {
	
	void OnPress(UIUser user) {
		user.StartDrag ();
	}
	
	void OnDragUpdate(UIUser user) {
		ReleaseAll();	
		
		float dx = 0.0f;
		
		for (int i = 0; i < 10; ++i) 
		{
			if (user.GetPositionValid (i)) 
			{
				Vector2 pos = user.GetPosition (i);
				// The offset from centre as a fraction of width: x at 75% of the width gives
				// +0.25. Offsets from all valid touches are summed.
				float factor = pos.x / Screen.width - 0.5f;
				
				dx += factor;
			}
		}

		if (dx > 0) 
		{
			FEHUD.Instance.OnAccelerateDown ();
		}
		else if (dx < 0)
		{
			FEHUD.Instance.OnBrakeDown ();
		}
	}
	
	void OnDrag(UIUser user) {
		user.Dragging = true;
		OnDragUpdate (user);
	}
	
	void OnDrop(UIUser user) {
		ReleaseAll();
	}

	void OnRelease(UIUser user) {
		ReleaseAll();
	}
	
	void ReleaseAll() {
		FEHUD.Instance.OnAccelerateUp ();
		FEHUD.Instance.OnBrakeUp ();
	}
}
