// Part of the Unity engine stand-in: finds message methods (Awake, Update, SendMessage targets...) by reflection, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo> noArgsCache = new Dictionary<(Type, string), MethodInfo>();

		// Methods of that name taking 0 or 1 parameter, the most derived first, any visibility.
		internal static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] found;
			if (cache.TryGetValue((type, name), out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
						list.Add(m);
				}
			}
			found = list.ToArray();
			cache[(type, name)] = found;
			return found;
		}

		internal static MethodInfo FindNoArgs(Type type, string name)
		{
			MethodInfo found;
			if (noArgsCache.TryGetValue((type, name), out found))
				return found;
			foreach (MethodInfo m in Find(type, name))
			{
				if (m.GetParameters().Length == 0)
				{
					found = m;
					break;
				}
			}
			noArgsCache[(type, name)] = found;
			return found;
		}

		// A player-loop message (Awake, Update...): no parameters; an exception is logged and the loop goes on.
		internal static void Call(Object target, string name)
		{
			MethodInfo m = FindNoArgs(target.GetType(), name);
			if (m != null)
				Invoke(m, target, null);
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// Calls the method on one receiver with the value when it takes one; false when it has no such method.
		internal static bool CallWithValue(Object target, string name, object value)
		{
			MethodInfo[] methods = Find(target.GetType(), name);
			if (methods.Length == 0)
				return false;
			MethodInfo best = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
				{
					best = m;
					break;
				}
				if (ps.Length == 0 && best == null)
					best = m;
			}
			if (best == null)
				best = methods[0];
			ParameterInfo[] bestParams = best.GetParameters();
			object[] args = null;
			if (bestParams.Length == 1)
			{
				Type pt = bestParams[0].ParameterType;
				args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			Invoke(best, target, args);
			return true;
		}

		// SendMessage to every component of an active object (disabled behaviours included, as in Unity).
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.live)
				return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!c.destroyed && !(c is Transform))
					received |= CallWithValue(c, name, value);
			}
			return received;
		}

		internal static IEnumerator CallForEnumerator(Object target, string name, object value)
		{
			foreach (MethodInfo m in Find(target.GetType(), name))
			{
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
					continue;
				object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
				return Invoke(m, target, args) as IEnumerator;
			}
			return null;
		}
	}
}
