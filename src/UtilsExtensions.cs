/*
 * Extension methods shared by the game, brought in with "using UtilsExtensions".
 */
using UnityEngine;

namespace UtilsExtensions
{
	public static class UtilsExtensions
	{
		/// <summary>
		/// The x and y of a position, for 2D maths on a 3D transform.
		/// </summary>
		public static Vector2 vector2(this Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		/// <summary>
		/// The number as the game writes counts, through Formatter.
		/// </summary>
		public static string FormatNumber(this int number)
		{
			return Formatter.FormatNumber(number);
		}
	}
}
