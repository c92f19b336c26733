// Stand-in for UnityEngine.ParticleSystem (Unity engine): remembers whether it plays and its emission settings; no particles exist.
// A system that does not loop stops playing by itself once its duration has passed, as a burst does.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public bool loop = true;
		public float duration = 5f;
		bool playing;
		float startTime;

		public bool isPlaying
		{
			get { return playing && (loop || Time.time - startTime < duration); }
		}

		// withChildren: the child systems play too, as in Unity.
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Family(withChildren))
			{
				p.playing = true;
				p.startTime = Time.time;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Family(withChildren))
				p.playing = false;
		}

		public void Clear(bool withChildren = true)
		{
		}

		ParticleSystem[] Family(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}
	}
}
