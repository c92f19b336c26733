// Part of the Unity engine stand-in: Object.Instantiate's deep copy of a GameObject hierarchy (or of another asset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> deepStructCache = new Dictionary<Type, bool>();

		// Copies the hierarchy (of the component's GameObject for a component), remaps references inside it,
		// places it, then sends Awake/OnEnable to the copies once all are built.
		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject sourceGo = original as GameObject;
			if ((object)sourceGo == null && original is Component)
				sourceGo = ((Component)original).go;
			if ((object)sourceGo == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.nameValue = original.nameValue + "(Clone)";
				copy.hideFlags = original.hideFlags;
				if (copy is ScriptableObject)
				{
					Messages.Call(copy, "Awake");
					Messages.Call(copy, "OnEnable");
				}
				return copy;
			}

			GameObject root = CreateCopies(sourceGo, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component)
					CopyComponent((Component)pair.Key, (Component)pair.Value, map);
			}
			root.nameValue = sourceGo.nameValue + "(Clone)";

			Transform source = sourceGo.transformValue;
			Transform t = root.transformValue;
			if (parent != null)
				t.Link(parent);
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (parent == null || worldSpace)
			{
				t.position = source.position;
				t.rotation = source.rotation;
			}
			if (root.live)
				root.Activate();
			return (Object)map[original];
		}

		// New objects and components in the same shape, not yet sent any message.
		static GameObject CreateCopies(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.nameValue, source.transformValue is RectTransform);
			map[source] = copy;
			map[source.transformValue] = copy.transformValue;
			copy.activeSelfValue = source.activeSelfValue;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.hideFlags = source.hideFlags;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.AttachComponent(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transformValue.children)
				CreateCopies(child.go, map).transformValue.Link(copy.transformValue);
			return copy;
		}

		static void CopyComponent(Component source, Component copy, Dictionary<object, object> map)
		{
			copy.hideFlags = source.hideFlags;
			Transform st = source as Transform;
			if ((object)st != null)
			{
				Transform ct = (Transform)copy;
				ct.localPositionValue = st.localPositionValue;
				ct.localRotationValue = st.localRotationValue;
				ct.localScaleValue = st.localScaleValue;
			}
			Behaviour sb = source as Behaviour;
			if ((object)sb != null)
				((Behaviour)copy).enabledValue = sb.enabledValue;
			CopyFields(source, copy, map);
		}

		// Every instance field below the engine's own base classes (those hold identity and loop state).
		static void CopyFields(object source, object copy, Dictionary<object, object> map)
		{
			// Every field is copied, whatever its access or attributes. Unity copies only public
			// or [SerializeField] fields not marked [NonSerialized], so private runtime state
			// reaches the copy here but not in Unity.
			foreach (FieldInfo f in GetFields(source.GetType()))
			{
				object value = f.GetValue(source);
				if (Copyable(value))
					f.SetValue(copy, CloneValue(value, map));
			}
		}

		static FieldInfo[] GetFields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
				&& t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				list.AddRange(t.GetFields(Fields));
			}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		// What Unity would serialize: values, strings, engine objects, arrays, lists, [Serializable] classes, and
		// the stand-ins' own data classes (shared). Other references (dictionaries, delegates, plain game classes)
		// keep the copy's own constructor value, as in Unity.
		static bool Copyable(object value)
		{
			if (value == null || value is Object || value is string || value is Array || value is IList)
				return true;
			Type t = value.GetType();
			if (t.IsValueType || IsSerializableClass(t))
				return true;
			string ns = t.Namespace ?? "";
			return !(value is Delegate) && (ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro"));
		}

		static bool IsSerializableClass(Type t)
		{
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string)
				return value;
			if (t.IsValueType)
			{
				if (!NeedsDeepCopy(t))
					return value;
				object boxed = RuntimeHelpers.GetObjectValue(value);
				CopyFields(value, boxed, map);
				return boxed;
			}
			if (map.TryGetValue(value, out mapped))
				return mapped;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				if (array.Rank == 1 && !t.GetElementType().IsPrimitive)
				{
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(CloneValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (object item in (IList)value)
					copy.Add(CloneValue(item, map));
				return copy;
			}
			if (IsSerializableClass(t))
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				// The instance is recorded before its fields are copied, so two fields sharing one
				// instance still share one copy. Unity serializes such classes by value, which
				// gives each of those fields its own separate instance.
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			// A non-generic list or an engine or TMPro data class reaches this line, and the copy
			// shares it with the original. Unity gives serialized engine data such as an
			// AnimationCurve its own copy.
			return value;
		}

		// A struct holding references (directly or in nested structs) is copied field by field to remap them.
		static bool NeedsDeepCopy(Type t)
		{
			bool deep;
			if (deepStructCache.TryGetValue(t, out deep))
				return deep;
			deepStructCache[t] = false;
			foreach (FieldInfo f in GetFields(t))
			{
				Type ft = f.FieldType;
				if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string))
					continue;
				if (!ft.IsValueType || NeedsDeepCopy(ft))
				{
					deep = true;
					break;
				}
			}
			deepStructCache[t] = deep;
			return deep;
		}
	}
}
