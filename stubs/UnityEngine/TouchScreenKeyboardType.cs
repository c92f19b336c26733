// Stand-in for UnityEngine.TouchScreenKeyboardType (Unity engine): the kind of on-screen keyboard to open.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default = 0,
		NumberPad = 4,
	}
}
