// Stand-in for UnityEngine.ExecuteInEditMode (Unity engine): editor-only marker; there is no edit mode here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
