/*
 * Offers static input queries. Gas and brake read three axes and then the HUD buttons, and report
 * false whenever allowControl is off.
 */
using UnityEngine;

public class EKControl : MonoBehaviour
{
	public static bool allowControl;

	public static bool BrakeHeld
	{
		get
		{
			if (allowControl)
			{
				// Any of the three axes below zero counts as brake. The HUD is asked only when no
				// axis is pressed.
				bool pressed = Input.GetAxisRaw("Horizontal") < 0f || Input.GetAxisRaw("HorizontalD") < 0f || Input.GetAxisRaw("Gas") < 0f;
				if (!pressed)
				{
					pressed = UtilsMonoSceneSingleton<FEHUD>.Instance.BrakePressed();
				}
				return pressed;
			}
			return false;
		}
	}

	public static bool GasHeld
	{
		get
		{
			if (allowControl)
			{
				bool pressed = Input.GetAxisRaw("Horizontal") > 0f || Input.GetAxisRaw("HorizontalD") > 0f || Input.GetAxisRaw("Gas") > 0f;
				if (!pressed)
				{
					pressed = UtilsMonoSceneSingleton<FEHUD>.Instance.AcceleratePressed();
				}
				return pressed;
			}
			return false;
		}
	}

	public static bool HaveControl => true;

	public static bool ScreenTouched()
	{
		// True for a left or right screen touch, or on the frame Submit goes down.
		return EKTouch.GetScreenTouch(EKTouch.ScreenTouch.left) || EKTouch.GetScreenTouch(EKTouch.ScreenTouch.right) || Input.GetButtonDown("Submit");
	}
}
