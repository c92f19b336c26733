/*
 * Put on a screen's root so the screen can follow its own slide: UtilsHistory moves offset from 1
 * (or -1 going back) to 0 as the screen comes in, and from 0 to -1 (or 1 going back) as it leaves.
 * The screen's handlers turn the offset into movement, fades or camera crops.
 */
using UnityEngine;

public class UIScreenTransition : MonoBehaviour
{
	public delegate void OffsetChanged(float offset, UIScreenTransition trans);

	public event OffsetChanged onOffsetChanged;

	float offsetValue = 0f;

	/// <summary>
	/// Every set is reported, even an unchanged value, so a handler always sees where a transition
	/// ends.
	/// </summary>
	public float offset
	{
		get { return offsetValue; }
		set
		{
			offsetValue = value;
			if (onOffsetChanged != null)
			{
				onOffsetChanged(offsetValue, this);
			}
		}
	}
}
