// Stand-in for UnityEngine.AudioListener (Unity engine): where sound would be heard from (holder only).
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
	}
}
