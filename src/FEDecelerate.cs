/*
 * Holds the HUD brake for as long as this control is pressed.
 */
using UnityEngine;

public class FEDecelerate : MonoBehaviour {

	void OnPress() {
		FEHUD.Instance.OnBrakeDown ();
	}

	void OnRelease() {
		FEHUD.Instance.OnBrakeUp ();
	}
}
