// Stand-in for GoKit's GoTween (GoKit tween library): a tween of named members of one target object.
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
	private readonly object target;
	private readonly List<GoTweenProperty> properties;

	public GoTween(object target, float duration, GoTweenConfig config) : base(duration, config)
	{
		this.target = target;
		properties = new List<GoTweenProperty>(config.properties);
	}

	internal override bool TargetLost()
	{
		UnityEngine.Object unityObject = target as UnityEngine.Object;
		return target == null || (unityObject is not null && !unityObject);
	}

	protected override bool Begin()
	{
		properties.RemoveAll(p => !p.Begin(target));
		return properties.Count > 0;
	}

	protected override void Apply(float eased, bool exactEnd)
	{
		for(int i = 0; i < properties.Count; i++)
		{
			properties[i].Apply(target, eased, exactEnd);
		}
	}
}
