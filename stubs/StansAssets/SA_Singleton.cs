// Stand-in for Stan's Assets SA_Singleton<T> (Stan's Assets Android Native / Google Play plug-in): a
// component made on its own object on first use and kept across scenes.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T current;

	public static T instance
	{
		get
		{
			if(current == null || !current)
			{
				GameObject holder = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(holder);
				current = holder.AddComponent<T>();
			}
			return current;
		}
	}
}
