// Stand-in for GoKit's easing equations (GoKit tween library): maps linear progress 0..1 to eased progress.
using System;

internal static class GoEase
{
	public static float Evaluate(GoEaseType type, float t)
	{
		switch(type)
		{
			case GoEaseType.QuadInOut:
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case GoEaseType.CubicIn:
				return t * t * t;
			case GoEaseType.CubicInOut:
				return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
			case GoEaseType.QuartInOut:
				return t < 0.5f ? 8f * t * t * t * t : 1f - 8f * (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f);
			case GoEaseType.CircIn:
				return 1f - MathF.Sqrt(1f - t * t);
			case GoEaseType.CircOut:
				return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
			case GoEaseType.CircInOut:
				return t < 0.5f
					? (1f - MathF.Sqrt(1f - 4f * t * t)) * 0.5f
					: (MathF.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) * 0.5f;
			case GoEaseType.Punch:
				// Out to the full change almost at once, then a damped wobble back to the start.
				if(t <= 0f || t >= 1f)
				{
					return 0f;
				}
				return MathF.Sin(t * MathF.PI * 6f) * (1f - t) * (1f - t) / 0.84f;
			default:
				return t;
		}
	}
}
