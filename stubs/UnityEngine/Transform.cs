// Stand-in for UnityEngine.Transform (Unity engine): parent/child hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue = Vector3.zero;
		internal Quaternion localRotationValue = Quaternion.identity;
		internal Vector3 localScaleValue = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 position
		{
			get { return parentValue != null ? parentValue.TransformPoint(localPositionValue) : localPositionValue; }
			set { localPositionValue = parentValue != null ? parentValue.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentValue != null ? parentValue.rotation * localRotationValue : localRotationValue; }
			set { localRotationValue = parentValue != null ? Quaternion.Inverse(parentValue.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		// Approximate with rotated, non-uniformly scaled parents, as in Unity.
		public Vector3 lossyScale
		{
			get { return parentValue != null ? Vector3.Scale(parentValue.lossyScale, localScaleValue) : localScaleValue; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);
				return parentValue != null ? parentValue.localToWorldMatrix * local : local;
			}
		}

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentValue != null)
					t = t.parentValue;
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here; Unity
			// throws its own exception instead.
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			// Walks a copy of the children taken now, so children added or removed during the loop
			// are not seen, unlike Unity's enumerator, which reads children by index as it goes.
			return children.ToArray().GetEnumerator();
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		// Moving under an inactive parent (or out from under one) sends OnDisable/Awake/OnEnable as in Unity.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			// A top-level transform put under its own root (itself) stays at the top level.
			if (parent == parentValue || parent == this && parentValue == null)
				return;
			for (Transform t = parent; t != null; t = t.parentValue)
			{
				if (t == this)
				{
					Debug.LogError("SetParent: a transform cannot be its own ancestor");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasLive = go.live;
			Link(parent);
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				localScaleValue = parent != null ? Divide(worldScale, parent.lossyScale) : worldScale;
			}
			bool isLive = go.live;
			if (!wasLive && isLive)
				go.Activate();
			else if (wasLive && !isLive)
				go.Deactivate();
		}

		// Re-parents without touching local values or sending messages; a child of a prefab is part of the prefab.
		internal void Link(Transform parent)
		{
			if (parentValue != null)
				parentValue.children.Remove(this);
			parentValue = parent;
			if (parent != null)
			{
				parent.children.Add(this);
				if (parent.go.isAsset != go.isAsset)
					EngineLoop.MarkAsset(go, parent.go.isAsset);
			}
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}

		// Unity swaps a Transform for a RectTransform in place when a UI object needs one.
		internal void ReplaceWith(Transform replacement)
		{
			replacement.go = go;
			replacement.localPositionValue = localPositionValue;
			replacement.localRotationValue = localRotationValue;
			replacement.localScaleValue = localScaleValue;
			replacement.parentValue = parentValue;
			if (parentValue != null)
				parentValue.children[parentValue.children.IndexOf(this)] = replacement;
			foreach (Transform child in children)
			{
				child.parentValue = replacement;
				replacement.children.Add(child);
			}
			children.Clear();
			go.components[go.components.IndexOf(this)] = replacement;
			go.transformValue = replacement;
			EngineLoop.components.Remove(this);
			EngineLoop.components.Add(replacement);
			destroyed = true;
		}

		// Children, including inactive ones, by name or "a/b" path.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
				{
					if (child.go.nameValue == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentValue)
			{
				if (t == parent)
					return true;
			}
			return false;
		}

		public int GetSiblingIndex()
		{
			return parentValue != null ? parentValue.children.IndexOf(this) : EngineLoop.RootIndex(go);
		}

		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place in this stub, unlike Unity, which also reorders scene
			// roots.
			if (parentValue == null)
				return;
			List<Transform> list = parentValue.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, position);
			return parentValue != null ? parentValue.TransformPoint(p) : p;
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentValue != null ? parentValue.InverseTransformPoint(position) : position;
			return Divide(Quaternion.Inverse(localRotationValue) * (p - localPositionValue), localScaleValue);
		}

		public Vector3 InverseTransformPoint(float x, float y, float z)
		{
			return InverseTransformPoint(new Vector3(x, y, z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
				localRotationValue = localRotationValue * q;
			else
				rotation = q * rotation;
		}

		public void Rotate(Vector3 axis, float angle)
		{
			Rotate(axis, angle, Space.Self);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
				localRotationValue = localRotationValue * q;
			else
				rotation = q * rotation;
		}
	}
}
