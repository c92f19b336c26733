/*
 * The Renrivan name for a singleton placed in a scene; it behaves exactly like
 * UtilsMonoSceneSingleton, so newer code and older code share one lookup.
 */
namespace Renrivan
{
	public abstract class SingletonScene<T> : UtilsMonoSceneSingleton<T> where T : SingletonScene<T>
	{
	}
}
