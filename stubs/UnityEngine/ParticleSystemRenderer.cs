// Stand-in for UnityEngine.ParticleSystemRenderer (Unity engine): a particle system's renderer (holder only).
namespace UnityEngine
{
	public class ParticleSystemRenderer : Renderer
	{
	}
}
