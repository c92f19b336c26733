// Stand-in for UnityEngine.Keyframe (Unity engine): one key of an AnimationCurve with its tangents.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time { get; }
		public float value { get; }
		public float inTangent { get; }
		public float outTangent { get; }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}
}
