using UnityEngine;

/// <summary>
/// What the touch plug-in does for the game's UIUser in the Unity player: each frame the fingers on
/// the screen become the user's positions, and whether any is down its button, so the HUD button
/// under the first finger is pressed, dragged and released.
/// </summary>
[RequireComponent(typeof(UIUser))]
public class TouchToUIUser : MonoBehaviour
{
	UIUser user;

	void Awake()
	{
		user = GetComponent<UIUser>();
	}

	void Update()
	{
		Touch[] touches = Input.touches;
		bool held = false;
		for (int i = 0; i < UIUser.maxPositions; i++)
		{
			if (i < touches.Length)
			{
				user.SetPosition(i, touches[i].position);
				held |= touches[i].phase != TouchPhase.Ended && touches[i].phase != TouchPhase.Canceled;
			}
			else if (user.GetPositionValid(i))
			{
				user.SetPositionValid(i, false);
			}
		}
		user.UpdateButtons(held ? 1 : 0);
	}
}
