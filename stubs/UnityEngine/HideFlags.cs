// Stand-in for UnityEngine.HideFlags (Unity engine): editor visibility/saving flags of an Object.
using System;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		DontSave = 52,
	}
}
