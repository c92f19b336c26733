// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): the state an Animator last played and where in it.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string name;

		public int shortNameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }

		public bool IsName(string name)
		{
			return name == this.name || Animator.StringToHash(name) == shortNameHash;
		}
	}
}
