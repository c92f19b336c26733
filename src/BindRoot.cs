/*
 * Scene singleton holding the objects that BindTextMesh paths start from; each entry pairs a
 * GameObject with the name of the component type to read on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BindRoot : UtilsMonoSceneSingleton<BindRoot>
{
	[Serializable]
	public class Bindable
	{
		public GameObject gameObject;
		public string type;

		public Type GetNamedType()
		{
			return Type.GetType(type);
		}
	}
	public List<Bindable> bindableObjects = new List<Bindable>();
	public override void Init()
	{
	}
}
