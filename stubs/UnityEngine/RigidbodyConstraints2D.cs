// Stand-in for UnityEngine.RigidbodyConstraints2D (Unity engine): which motions of a 2D body are frozen.
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezeRotation = 4,
	}
}
