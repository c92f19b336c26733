// Stand-in for GoKit's AbstractGoTween (GoKit tween library): timing, ease and completion of a running tween.
using System;

public abstract class AbstractGoTween
{
	internal GoUpdateType updateType;
	internal bool finished;
	protected GoEaseType easeType;
	private readonly float duration;
	private readonly float delay;
	private float elapsed;
	private bool started;
	private Action<AbstractGoTween> onCompleteHandler;

	protected AbstractGoTween(float duration, GoTweenConfig config)
	{
		this.duration = duration;
		delay = config.delay;
		easeType = config.easeType;
		updateType = config.updateType;
		onCompleteHandler = config.onCompleteHandler;
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
	}

	// Stops the tween where it is; its completion handler does not fire.
	public void destroy()
	{
		finished = true;
	}

	// Whether the tween can no longer run (its target is gone); it is then dropped unfinished.
	internal abstract bool TargetLost();

	// Takes the start values; false when there is nothing to move.
	protected abstract bool Begin();

	protected abstract void Apply(float eased, bool exactEnd);

	// Advances by deltaTime; true when the tween has just set its final values and should complete.
	internal bool Advance(float deltaTime)
	{
		elapsed += deltaTime;
		if(elapsed < delay)
		{
			return false;
		}
		if(!started)
		{
			started = true;
			if(!Begin())
			{
				finished = true;
				return false;
			}
		}
		float t = duration > 0f ? (elapsed - delay) / duration : 1f;
		if(t >= 1f)
		{
			Apply(GoEase.Evaluate(easeType, 1f), easeType != GoEaseType.Punch);
			finished = true;
			return true;
		}
		Apply(GoEase.Evaluate(easeType, t), false);
		return false;
	}

	internal void Complete()
	{
		if(onCompleteHandler != null)
		{
			onCompleteHandler(this);
		}
	}
}
