// Stand-in for GoKit's GoTweenConfig (GoKit tween library): the properties, ease, clock, delay and completion
// handler of a tween, built by chained calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
	internal GoEaseType easeType = GoEaseType.Linear;
	internal GoUpdateType updateType = GoUpdateType.Update;
	internal float delay;
	internal Action<AbstractGoTween> onCompleteHandler;

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
		return this;
	}

	public GoTweenConfig anchoredPosition(Vector2 endValue, bool isRelative = false)
	{
		return vector2Prop("anchoredPosition", endValue, isRelative);
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty("position", endValue, isRelative));
		return this;
	}

	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty("localPosition", endValue, isRelative));
		return this;
	}

	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		properties.Add(new GoTweenProperty("localScale", endValue, isRelative));
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public GoTweenConfig setUpdateType(GoUpdateType updateType)
	{
		this.updateType = updateType;
		return this;
	}

	public GoTweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}
