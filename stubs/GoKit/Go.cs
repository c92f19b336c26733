// Stand-in for GoKit's Go (GoKit tween library): starts tweens, and as a component on its own object
// (made on first use, kept across scenes) advances them each frame on the clock each asks for.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	private static Go instance;
	private readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		Instance().tweens.Add(tween);
		return tween;
	}

	// A reset world destroys the old object and its tweens with it; the next tween makes a new one.
	private static Go Instance()
	{
		if(instance == null || !instance)
		{
			GameObject holder = new GameObject("GoKit");
			DontDestroyOnLoad(holder);
			instance = holder.AddComponent<Go>();
		}
		return instance;
	}

	private void Update()
	{
		Advance(GoUpdateType.Update, Time.deltaTime);
		Advance(GoUpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
	}

	private void LateUpdate()
	{
		Advance(GoUpdateType.LateUpdate, Time.deltaTime);
	}

	private void FixedUpdate()
	{
		Advance(GoUpdateType.FixedUpdate, Time.fixedDeltaTime);
	}

	// Works on a copy: completion handlers may destroy tweens or start new ones, which run from the next frame.
	private void Advance(GoUpdateType updateType, float deltaTime)
	{
		AbstractGoTween[] running = tweens.ToArray();
		for(int i = 0; i < running.Length; i++)
		{
			AbstractGoTween tween = running[i];
			if(tween.updateType != updateType || tween.finished)
			{
				continue;
			}
			if(tween.TargetLost())
			{
				tween.finished = true;
				continue;
			}
			if(tween.Advance(deltaTime))
			{
				tweens.Remove(tween);
				tween.Complete();
			}
		}
		tweens.RemoveAll(t => t.finished);
	}
}
