/*
 * A layout of the backdrop's bars (the coloured bands behind the info bar and the screen's
 * panels): one local position per bar, in the order of EKBackground.bars. Bars past the end of
 * positions stay where they are.
 */
using UnityEngine;

public class EKBackgroundBarState : MonoBehaviour
{
	public Vector2[] positions = new Vector2[0];
}
