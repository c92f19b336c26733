/*
 * Remembers which kinds of input the player has used, so screens can show touch or pad versions of
 * their controls and hints. Once seen, a kind stays seen; the splash clears hadController at boot.
 */
using UnityEngine;

namespace Renrivan
{
	public class UIInputType : SingletonMonoBehaviour<UIInputType>
	{
		public bool hadTouch = false;
		public bool hadController = false;

		void Update()
		{
			if (Input.touchCount > 0)
			{
				hadTouch = true;
			}
			// Submit is the pad's confirm button; touch screens never press it.
			if (Input.GetButtonDown("Submit"))
			{
				hadController = true;
			}
		}
	}
}
