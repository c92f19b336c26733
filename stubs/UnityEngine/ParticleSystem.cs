// Stand-in for UnityEngine.ParticleSystem (Unity engine): remembers whether it plays and its emission settings; no particles exist.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool enableEmission = true;
		public float emissionRate = 10f;

		// withChildren: the child systems play too, as in Unity.
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Family(withChildren))
				p.isPlaying = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Family(withChildren))
				p.isPlaying = false;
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
