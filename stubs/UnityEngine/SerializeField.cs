// Stand-in for UnityEngine.SerializeField (Unity engine): marks a private field as saved with the object; Instantiate copies every field anyway.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
