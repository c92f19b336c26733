/*
 * A look for the menu backdrop that a screen asks for on entry: the tint of the backdrop's
 * graphics and whether its stars show. Placed in the scene and referenced by the screens, so two
 * screens with the same look share one state and the backdrop stays still between them.
 */
using UnityEngine;

public class EKBackgroundState : MonoBehaviour
{
	public Color tint = Color.white;
	public bool showStars = true;
}
