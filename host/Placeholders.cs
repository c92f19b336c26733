using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Gives a component's empty inspector fields blank objects, as a scene would have them wired:
/// a GameObject or component field gets a child object of that kind, a [Serializable] class gets
/// an instance filled the same way, and an array stays as the start sized it (empty if unset).
/// </summary>
public static class Placeholders
{
	public static T Fill<T>(T component) where T : Component
	{
		FillObject(component, component.transform, component.GetType(), typeof(MonoBehaviour));
		return component;
	}

	static void FillObject(object target, Transform parent, Type type, Type stopAt)
	{
		for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					continue;
				object value = field.GetValue(target);
				if (field.FieldType.IsArray)
				{
					if (value == null)
						field.SetValue(target, value = Array.CreateInstance(field.FieldType.GetElementType(), 0));
					Array array = (Array)value;
					for (int i = 0; i < array.Length; i++)
						array.SetValue(Blank(array.GetValue(i), field.FieldType.GetElementType(), parent, field.Name + i), i);
				}
				else
				{
					object blank = Blank(value, field.FieldType, parent, field.Name);
					// A struct comes out of the field as a copy, so a filled one is written back.
					if (!ReferenceEquals(blank, value) || field.FieldType.IsValueType)
						field.SetValue(target, blank);
				}
			}
		}
	}

	static object Blank(object value, Type type, Transform parent, string name)
	{
		if (value is UnityEngine.Object o && o != null)
			return value;
		if (type == typeof(GameObject))
			return Child(parent, name, null).gameObject;
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			return type == typeof(Transform) ? Child(parent, name, null) : Child(parent, name, type).GetComponent(type);
		// A [Serializable] class or struct is kept by value in a scene, so it gets an instance.
		if (type.GetCustomAttribute<SerializableAttribute>() != null && type.Namespace != "UnityEngine" && !type.IsPrimitive && !type.IsEnum && type != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(type)
			&& (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null))
		{
			object filled = value ?? Activator.CreateInstance(type);
			FillObject(filled, parent, type, null);
			return filled;
		}
		return value;
	}

	static Transform Child(Transform parent, string name, Type component)
	{
		GameObject go = typeof(RectTransform).IsAssignableFrom(component) || IsUI(component) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.transform.SetParent(parent, false);
		if (component != null && component != typeof(RectTransform) && go.GetComponent(component) == null)
			go.AddComponent(component);
		return go.transform;
	}

	static bool IsUI(Type component)
	{
		return component != null && component.Namespace == "UnityEngine.UI";
	}
}
