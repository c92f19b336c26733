// Stand-in for UnityEngine.AnimationClip (Unity engine): a named clip of a given length; it animates nothing.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1f;
	}
}
