// Stand-in for UnityEngine.HideInInspector (Unity engine): editor-only marker.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
