/*
 * Colour helpers.
 */
using UnityEngine;

public static class UtilsColor
{
	/// <summary>
	/// The colour with its alpha replaced, for fading without touching the tint.
	/// </summary>
	public static Color ReplaceAlpha(Color c, float alpha)
	{
		c.a = alpha;
		return c;
	}
}
