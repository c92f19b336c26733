/*
 * Scrolls the credits on its own: once the view has been left alone for wait seconds, ScrollPos is
 * tweened by name to scrollTo. Any user scroll kills the tween and restarts the wait. ScrollPos is
 * a property so the tween can animate the scroll rect's normalized position.
 */
using UnityEngine;

public class FECredits : MonoBehaviour
{
	public UnityEngine.UI.ScrollRect scroll;
	public float scrollTo;
	public float wait;
    public float scrollDuration = 1f;

    public GoEaseType scrollEase;

    private AbstractGoTween tween;
    private float timer;

    public float ScrollPos
	{
		get
		{
			return scroll.verticalNormalizedPosition;
		}
		set
		{
			scroll.verticalNormalizedPosition = value;
		}
	}

    void OnEnter()
    {
		// A normalized position of 1 is the top of a vertical ScrollRect.
		ScrollPos = 1;
        timer = wait;
    }

    void Update()
    {
        // A timer below zero means the tween has already started.
        if (timer < 0)
            return;
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            tween = Go.to(this, scrollDuration, new GoTweenConfig().
                floatProp("ScrollPos", scrollTo).setEaseType(scrollEase));

        }
    }

    public void ScrollChanged()
    {
        if (tween != null)
        {

            tween.destroy();
            tween = null;
        }
        timer = wait;
    }

    public void OnHelp()
    {
        Renrivan.SingletonScene<EKHelpShift>.Instance.DoFeedback();
    }
}
