/*
 * The Renrivan name for a singleton that makes itself on first use; it behaves exactly like
 * UtilsMonoSingleton.
 */
namespace Renrivan
{
	public abstract class SingletonMonoBehaviour<T> : UtilsMonoSingleton<T> where T : SingletonMonoBehaviour<T>
	{
	}
}
