/*
 * Slides a bar between its starting local position and that position plus hiddenOffset with a Go
 * tween, and moves the background to showingBar's state whenever it is shown.
 */
using UnityEngine;

public class EKShowHideBar : MonoBehaviour
{
	public GoEaseType easeType = GoEaseType.CubicInOut;

	public Transform moveThis;

	public Vector2 hiddenOffset;

	public float duration;

	private bool showing = true;

	private AbstractGoTween tween;

	private Vector3 visiblePos;

	private bool initialized;

	public EKBackgroundBarState showingBar;

	public void Awake()
	{
		Init();
	}

	/// <summary>
	/// Called from both Awake and Show, so the visible position is captured once even if Show runs
	/// first.
	/// </summary>
	private void Init()
	{
		if (!initialized)
		{
			visiblePos = moveThis.localPosition;
			initialized = true;
		}
	}

	public void Show(bool show, bool instant = false)
	{
		Init();
		// Calls for the current state do nothing unless instant; any running tween is destroyed so
		// two never fight over the position.
		if (showing != show || instant)
		{
			if (tween != null)
			{
				tween.destroy();
			}
			Vector3 targetPos = visiblePos;
			if (!show)
			{
				targetPos += (Vector3)hiddenOffset;
			}
			if (instant)
			{
				moveThis.localPosition = targetPos;
			}
			else
			{
				tween = Go.to(moveThis, duration, new GoTweenConfig().localPosition(targetPos, false).setEaseType(easeType));
			}
			if (show)
			{
				EKBackground.TransitionToState(showingBar);
			}
		}
		showing = show;
	}
}
