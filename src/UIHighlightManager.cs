/*
 * Crossfades UIHighlight alpha as joystick focus moves between selectables, using unscaled real
 * time: the newly focused one pulses while the one just left fades out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class UIHighlightManager : MonoBehaviour
{
	public float fadeSpeed   = 0.25f;	// 1/4 second crossfade
	public float pulseSpeed  = 1.0f;

	public UIHighlight current;
	public UIHighlight previous;
	public float curFrame;
	float lastRealTime;

	static public bool clickOnChange = false;

	void Update ()
	{
		float now = Time.realtimeSinceStartup;
		// Scaled so one unit equals fadeSpeed seconds; with 0.25, a 0.05 s frame gives dt 0.2, so
		// a full fade from 1 takes a quarter second.
		float dt = (now - lastRealTime) / fadeSpeed;
		curFrame += dt;
		lastRealTime = now;

		EventSystem es = EventSystem.current;
		UIHighlight newFocus = null;
		if (es && UIDefaultButton.haveJoystick) {
			GameObject focused = es.currentSelectedGameObject;
			if (focused) {
				Selectable focusable = focused.GetComponent<Selectable> ();
				newFocus = focused.GetComponent<UIHighlight> ();
				if ((focusable != null) && !focusable.IsInteractable ()) {
					newFocus = null;
				}
			}
		}

		if (newFocus != current) {
			if (current != null) {
				if (previous) {
					if (clickOnChange && newFocus)
					{
						Debug.Log ("Click change from " + previous.name + " to " + newFocus.name);
						SoundMgr.DialClickSound();
					}
					previous.Alpha = 0f;
				}
				previous = current;
			}
			current = newFocus;
			curFrame = 0;
		}

		if (previous) {
			previous.Alpha = Mathf.Max (0f, previous.Alpha - dt);
		}
		if (current) {
			// Pulses between 0.25 and 1.75, starting at 1.75 because curFrame is reset to 0 on
			// each focus change.
			current.Alpha = 0.25f + (Mathf.Cos (curFrame * pulseSpeed) + 1f) * 0.75f;
		}
		clickOnChange = true;
	}
}
