// Stand-in for UnityEngine.AnimationState (Unity engine): the play state of one clip in a legacy Animation.
namespace UnityEngine
{
	public class AnimationState
	{
		internal bool playing;

		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float time;
		public float speed = 1f;
		public float weight = 1f;
		public bool enabled;

		public float length
		{
			get { return clip ? clip.length : 0f; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}
	}
}
