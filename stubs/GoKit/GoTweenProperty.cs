// Stand-in for GoKit's tween properties (GoKit tween library): one named member of the target, found by
// reflection (public or private property or field), moved from its value at the tween's start to the end value.
using System;
using System.Reflection;
using UnityEngine;

internal class GoTweenProperty
{
	private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	private readonly string memberName;
	private readonly object value;
	private readonly bool isRelative;
	private PropertyInfo property;
	private FieldInfo field;
	private object start;
	private object end;

	public GoTweenProperty(string memberName, object value, bool isRelative)
	{
		this.memberName = memberName;
		this.value = value;
		this.isRelative = isRelative;
	}

	// Finds the member on the target's runtime type (walking base types for private ones) and records the
	// start value; false when the target has no such member.
	public bool Begin(object target)
	{
		for(Type type = target.GetType(); type != null && property == null && field == null; type = type.BaseType)
		{
			property = type.GetProperty(memberName, Flags | BindingFlags.DeclaredOnly);
			if(property != null && (!property.CanRead || !property.CanWrite))
			{
				property = null;
			}
			if(property == null)
			{
				field = type.GetField(memberName, Flags | BindingFlags.DeclaredOnly);
			}
		}
		if(property == null && field == null)
		{
			UnityEngine.Debug.LogError("GoKit: " + target.GetType().Name + " has no property or field " + memberName);
			return false;
		}
		start = property != null ? property.GetValue(target) : field.GetValue(target);
		end = Coerce(start, value);
		if(isRelative)
		{
			end = Add(start, end);
		}
		return true;
	}

	public void Apply(object target, float eased, bool exactEnd)
	{
		object current = exactEnd ? end : Lerp(start, end, eased);
		if(property != null)
		{
			property.SetValue(target, current);
		}
		else if(field != null)
		{
			field.SetValue(target, current);
		}
	}

	// The config's value in the member's own type (an intProp may drive a float member and so on).
	private static object Coerce(object like, object v)
	{
		if(like is int)
		{
			return Convert.ToInt32(v);
		}
		if(like is float)
		{
			return Convert.ToSingle(v);
		}
		if(like is Vector2)
		{
			return v is Vector3 ? (Vector2)(Vector3)v : (Vector2)v;
		}
		return v is Vector2 ? (Vector3)(Vector2)v : (Vector3)v;
	}

	private static object Add(object a, object b)
	{
		if(a is int)
		{
			return (int)a + (int)b;
		}
		if(a is float)
		{
			return (float)a + (float)b;
		}
		if(a is Vector2)
		{
			return (Vector2)a + (Vector2)b;
		}
		return (Vector3)a + (Vector3)b;
	}

	// Unclamped, so eases that overshoot (Punch) move past the end value and back.
	private static object Lerp(object a, object b, float t)
	{
		if(a is int)
		{
			int from = (int)a;
			return (int)Math.Round(from + ((int)b - from) * (double)t);
		}
		if(a is float)
		{
			float from = (float)a;
			return from + ((float)b - from) * t;
		}
		if(a is Vector2)
		{
			Vector2 from = (Vector2)a;
			return from + ((Vector2)b - from) * t;
		}
		Vector3 from3 = (Vector3)a;
		return from3 + ((Vector3)b - from3) * t;
	}
}
