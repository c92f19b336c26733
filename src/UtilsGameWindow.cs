/*
 * The size of the game's window, which popups and borders lay themselves out against.
 */
using UnityEngine;

public static class UtilsGameWindow
{
	/// <summary>
	/// Width and height of the screen in pixels.
	/// </summary>
	public static Vector2 Size
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}
}
